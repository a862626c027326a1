/*
 * Wraps the zhengshisai question dialog. Show loads the next question from QuestionManager, and
 * the start and stop calls reach the dialog only once Init has created it.
 */
using System.Collections.Generic;

namespace selnoLio
{
    class zsanswer
    {
        private dlg_zsgameanswer m_answer;
        private zhengshisai m_zss;
        public List<int> m_questionID = new List<int>();

        public zsanswer(zhengshisai zss)
        {
            m_zss = zss;
        }

        public bool Init()
        {
            m_answer = new dlg_zsgameanswer(this);
            m_answer.Init();
            m_answer.Show(false);
            return true;
        }

        public void Show(bool s)
        {
            // This runs for hiding too, so Show(false) also takes a question from QuestionManager.
            NextQuestion();
            m_answer.Show(s);
        }

        public zhengshisai GetZSS()
        {
            return m_zss;
        }

        public void NextQuestion()
        {
            QuestionData data = QuestionManager.Instance.GetNextQuestion();
            m_answer.InitData(data);
        }
        public void SetAnswerStop()
        {
            // m_answer is null until Init runs, and then the stop and start calls do nothing.
            if (m_answer != null)
            {
                m_answer.OnAnswerStop();
            }

        }
        public void SetAnswerStart()
        {
            if (m_answer != null)
            {
                m_answer.OnAnswerStart();
            }

        }
    }
}
