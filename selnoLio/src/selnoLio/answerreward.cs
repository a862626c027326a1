/*
 * Wraps the reward dialog, which Init creates hidden; InitData passes it the session's score and
 * money before it is shown.
 */
using UnityEngine;


namespace selnoLio
{
    class answerreward
    {
        private dlg_reward m_balance = new dlg_reward();


        public answerreward()
        {

        }

        public void Init()
        {
            m_balance.Init();
            m_balance.Show(false);
        }
        public void Show(bool s)
        {
            m_balance.Show(s);
        }

        public void InitData(int score, int money)
        {
            m_balance.SetScore(score);
            m_balance.SetMoney(money);
        }
    }
}
