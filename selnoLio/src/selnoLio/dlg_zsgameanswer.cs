/*
 * Runs one four-answer question screen for a zsanswer holder. Each answer button emits
 * ZSANSWER_QUESTION with its index 0 to 3, and the dialog registers itself for that message, so a
 * click comes back into OnAnswerQuestion through MsgManager. That handler marks the pick, reports
 * ZSANSWER_RESULT, locks input and, after two seconds, asks the holder for the next question.
 * InitData later resets the flags and unlocks input. Answers count only while question data
 * exists, the game has not been stopped by OnAnswerStop, and the current question is still
 * unanswered.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;

namespace selnoLio
{
    class dlg_zsgameanswer
    {
        #region 界面对象
        /// <summary>
        /// Owner that is asked for the next question once the delay after an answer ends.
        /// </summary>
        private zsanswer m_holder = null;
        private RectTransform m_dlg = null;

        private GameObject m_gfx = null;

        private GameObject m_answer1Obj = null;
        private GameObject m_answer2Obj = null;
        private GameObject m_answer3Obj = null;
        private GameObject m_answer4Obj = null;
        private Text m_question = null;
        private Text m_answer1 = null;
        private Text m_answer2 = null;
        private Text m_answer3 = null;
        private Text m_answer4 = null;
        private Text m_contributeName = null;
        private Button m_answerBtn1 = null;
        private Button m_answerBtn2 = null;
        private Button m_answerBtn3 = null;
        private Button m_answerBtn4 = null;
        private Button m_item1Btn = null;
        private Button m_item2Btn = null;
        private Image m_contributeHead = null;
        private Image m_flag1NO, m_flag1YES;
        private Image m_flag2NO, m_flag2YES;
        private Image m_flag3NO, m_flag3YES;
        private Image m_flag4NO, m_flag4YES;


        private Image m_answer1bg;
        private Image m_answer2bg;
        private Image m_answer3bg;
        private Image m_answer4bg;

        private static string Bg = "item/item_number";
        private static string Bg2 = "item/item_number1";

        /// <summary>
        /// Last question passed to InitData. It is null until the first call, and while null
        /// OnAnswerQuestion does nothing.
        /// </summary>
        private QuestionData m_questiondata = null;
        /// <summary>
        /// True from InitData until the first answer to that question, so a second tap on the same
        /// question is ignored.
        /// </summary>
        private bool m_enable = false;
        /// <summary>
        /// Set by OnAnswerStop and cleared by OnAnswerStart. While it is true, every answer click
        /// is ignored.
        /// </summary>
        private bool m_gameFinish = false;
        private bool m_prop1BgChanged = false;
        private bool m_prop2BgChanged = false;

        /// <summary>
        /// HildAllFlags refills all four entries with -1 for each new question.
        /// </summary>
        private int[] m_removedCache = new int[4];
        #endregion

        public dlg_zsgameanswer(zsanswer a)
        {
            m_holder = a;
        }

        /// <summary>
        /// Every object is looked up by a fixed path under UICanvas/dlgzsgameanswer, so the scene
        /// hierarchy must match these paths. The registration at the end is what turns a button
        /// click into OnAnswerQuestion; the buttons do not call it directly.
        /// </summary>
        public void Init()
        {
            m_dlg = Helper.GetComponentType<RectTransform>("UICanvas/dlgzsgameanswer");
            m_gfx = Helper.GetGameObject("UICanvas/dlgzsgameanswer/bg/asker");

            m_answer1Obj = Helper.GetGameObject("UICanvas/dlgzsgameanswer/bg/answer1");
            m_answer2Obj = Helper.GetGameObject("UICanvas/dlgzsgameanswer/bg/answer2");
            m_answer3Obj = Helper.GetGameObject("UICanvas/dlgzsgameanswer/bg/answer3");
            m_answer4Obj = Helper.GetGameObject("UICanvas/dlgzsgameanswer/bg/answer4");
            m_question = Helper.GetComponentType<Text>("UICanvas/dlgzsgameanswer/bg/question");
            m_answer1 = Helper.GetComponentType<Text>("UICanvas/dlgzsgameanswer/bg/answer1/Text");
            m_answer2 = Helper.GetComponentType<Text>("UICanvas/dlgzsgameanswer/bg/answer2/Text");
            m_answer3 = Helper.GetComponentType<Text>("UICanvas/dlgzsgameanswer/bg/answer3/Text");
            m_answer4 = Helper.GetComponentType<Text>("UICanvas/dlgzsgameanswer/bg/answer4/Text");
            m_contributeName = Helper.GetComponentType<Text>("UICanvas/dlgzsgameanswer/bg/name");

            m_answerBtn1 = Helper.GetComponentType<Button>("UICanvas/dlgzsgameanswer/bg/answer1");
            m_answerBtn1.onClick.AddListener(delegate ()
            {
                MsgManager.EmitMsg<int>(MSG_TYPE1.ZSANSWER_QUESTION, 0);
            }
            );

            m_answerBtn2 = Helper.GetComponentType<Button>("UICanvas/dlgzsgameanswer/bg/answer2");
            m_answerBtn2.onClick.AddListener(delegate ()
            {
                MsgManager.EmitMsg<int>(MSG_TYPE1.ZSANSWER_QUESTION, 1);
            }
            );

            m_answerBtn3 = Helper.GetComponentType<Button>("UICanvas/dlgzsgameanswer/bg/answer3");
            m_answerBtn3.onClick.AddListener(delegate ()
            {
                MsgManager.EmitMsg<int>(MSG_TYPE1.ZSANSWER_QUESTION, 2);
            }
            );

            m_answerBtn4 = Helper.GetComponentType<Button>("UICanvas/dlgzsgameanswer/bg/answer4");
            m_answerBtn4.onClick.AddListener(delegate ()
            {
                MsgManager.EmitMsg<int>(MSG_TYPE1.ZSANSWER_QUESTION, 3);
            }
            );

            m_contributeHead = Helper.GetComponentType<Image>("UICanvas/dlgzsgameanswer/bg/head");

            m_flag1NO = Helper.GetComponentType<Image>("UICanvas/dlgzsgameanswer/bg/answer1/flagno");
            m_flag1YES = Helper.GetComponentType<Image>("UICanvas/dlgzsgameanswer/bg/answer1/flagyes");
            m_flag2NO = Helper.GetComponentType<Image>("UICanvas/dlgzsgameanswer/bg/answer2/flagno");
            m_flag2YES = Helper.GetComponentType<Image>("UICanvas/dlgzsgameanswer/bg/answer2/flagyes");
            m_flag3NO = Helper.GetComponentType<Image>("UICanvas/dlgzsgameanswer/bg/answer3/flagno");
            m_flag3YES = Helper.GetComponentType<Image>("UICanvas/dlgzsgameanswer/bg/answer3/flagyes");
            m_flag4NO = Helper.GetComponentType<Image>("UICanvas/dlgzsgameanswer/bg/answer4/flagno");
            m_flag4YES = Helper.GetComponentType<Image>("UICanvas/dlgzsgameanswer/bg/answer4/flagyes");

            m_answer1bg = Helper.GetComponentType<Image>("UICanvas/dlgzsgameanswer/bg/answer1/Image");
            m_answer2bg = Helper.GetComponentType<Image>("UICanvas/dlgzsgameanswer/bg/answer2/Image");
            m_answer3bg = Helper.GetComponentType<Image>("UICanvas/dlgzsgameanswer/bg/answer3/Image");
            m_answer4bg = Helper.GetComponentType<Image>("UICanvas/dlgzsgameanswer/bg/answer4/Image");

            MsgManager.Register<int>(MSG_TYPE1.ZSANSWER_QUESTION, new Callback<int>(OnAnswerQuestion));
        }

        public void Show(bool show)
        {
            if (show)
            {
                m_dlg.anchoredPosition = Helper.CENTER_POS;

                //动画
                m_prop1BgChanged = false;
                // Showing clears both prop flags and plays the sprite animation on the asker
                // object if it has one. Hiding stops that animation before moving the panel off
                // screen.
                m_prop2BgChanged = false;
                UISpriteAnimation spriteAnim = m_gfx.GetComponent<UISpriteAnimation>();
                if (null != spriteAnim)
                {
                    spriteAnim.Play();
                }
            }
            else
            {
                //动画
                UISpriteAnimation spriteAnim = m_gfx.GetComponent<UISpriteAnimation>();
                if (null != spriteAnim)
                {
                    spriteAnim.Stop();
                }

                m_dlg.anchoredPosition = Helper.INVALID_POS;
            }
        }

        /// <summary>
        /// Restores a clean layout for a new question: all four answer objects are made active, and
        /// every background image and right/wrong flag is hidden.
        /// </summary>
        void HildAllFlags()
        {
            m_answer1Obj.SetActive(true);
            m_answer2Obj.SetActive(true);
            m_answer3Obj.SetActive(true);
            m_answer4Obj.SetActive(true);
            m_answer1bg.gameObject.SetActive(false);
            m_answer2bg.gameObject.SetActive(false);
            m_answer3bg.gameObject.SetActive(false);
            m_answer4bg.gameObject.SetActive(false);
            m_flag1NO.gameObject.SetActive(false);
            m_flag1YES.gameObject.SetActive(false);
            m_flag2NO.gameObject.SetActive(false);
            m_flag2YES.gameObject.SetActive(false);
            m_flag3NO.gameObject.SetActive(false);
            m_flag3YES.gameObject.SetActive(false);
            m_flag4NO.gameObject.SetActive(false);
            m_flag4YES.gameObject.SetActive(false);
            for (int i = 0; i < m_removedCache.Length; ++i)
            {
                m_removedCache[i] = -1;
            }
        }

        /// <summary>
        /// 设置question数据
        /// </summary>
        public void InitData(QuestionData data)
        {
            m_enable = true;

            HildAllFlags();

            m_questiondata = data;
            m_question.text = data.Question;
            // Reads Answers[0] through Answers[3], so data must hold at least four answers. Button
            // n shows Answers[n-1], which matches the 0-based index it emits.
            m_answer1.text = data.Answers[0].Answer;
            m_answer2.text = data.Answers[1].Answer;
            m_answer3.text = data.Answers[2].Answer;
            m_answer4.text = data.Answers[3].Answer;
        }

        private void OnAnswerQuestion(int idx)
        {
            if(null == m_questiondata)
            {
                return ;
            }

            if (m_gameFinish)
            {
                return;
            }

            if(!m_enable)
            {
                return;
            }

            //答题状态的过度下 不再响应用户操作
            

            bool bSuccess = (m_questiondata.Correct == idx);
            // Correct is compared with the 0-based button index. For example, with Correct = 2, a
            // tap on the first button (idx 0) shows flag1NO and flag3YES and emits false. A tap on
            // the third button shows only flag3YES and emits true.
            successOrFauledFlag(idx, bSuccess);

            if (!bSuccess)
            {
                successOrFauledFlag(m_questiondata.Correct, true);
            }

            MsgManager.EmitMsg<bool>(MSG_TYPE1.ZSANSWER_RESULT, bSuccess);

            // Input stays locked from here until the holder loads a new question and InitData sets
            // m_enable again.
            m_enable = false;

            // The dialog is a plain class, so it runs the delay coroutine on GameDoor.Instance.
            // OnAnswerStop does not cancel this wait, so the holder is still called after two
            // seconds.
            GameDoor.Instance.StartCoroutine(NextQuestion(2));
        }

        /// <summary>
        /// Maps a 0-based answer index to that answer's yes or no flag. Any index outside 0 to 3
        /// shows no flag.
        /// </summary>
        void successOrFauledFlag(int idx, bool bsuccess)
        {
            switch (idx)
            {
                case 0:
                    if (bsuccess)
                    {
                        m_flag1YES.gameObject.SetActive(true);
                    }
                    else
                    {
                        m_flag1NO.gameObject.SetActive(true);
                    }
                    break;
                case 1:
                    if (bsuccess)
                    {
                        m_flag2YES.gameObject.SetActive(true);
                    }
                    else
                    {
                        m_flag2NO.gameObject.SetActive(true);
                    }
                    break;
                case 2:
                    if (bsuccess)
                    {
                        m_flag3YES.gameObject.SetActive(true);
                    }
                    else
                    {
                        m_flag3NO.gameObject.SetActive(true);
                    }
                    break;
                case 3:
                    if (bsuccess)
                    {
                        m_flag4YES.gameObject.SetActive(true);
                    }
                    else
                    {
                        m_flag4NO.gameObject.SetActive(true);
                    }
                    break;
            }
        }

        //下一个问题
        public IEnumerator NextQuestion(int waitSeconds)
        {
            // WaitForSeconds counts scaled game time, so the pause before the next question
            // follows Time.timeScale.
            yield return new WaitForSeconds(waitSeconds);
            m_holder.NextQuestion();
        }

        //游戏结束
        public void OnAnswerStop()
        {
            // Only blocks further answers. The panel, the visible flags and any pending
            // NextQuestion call are left as they are.
            m_gameFinish = true;
        }

        public void OnAnswerStart()
        {
            m_gameFinish = false;
        }
    }
}
