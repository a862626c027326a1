/*
 * Drives a four-choice quiz dialog. Init looks up every widget by its scene path and wires the
 * answer buttons to emit ANSWER_QUESTION with index 0–3, which comes back through MsgManager to
 * OnAnswerQuestion. InitData fills in a question and re-enables answering. OnAnswerQuestion marks
 * the picked and correct answers, emits ANSWER_RESULT and, two seconds later, asks the holder for
 * the next question. Two prop buttons emit use requests, capped at three confirmed uses per
 * showing, and HideOneWrongAnswer removes wrong choices one at a time. Init must run before Show
 * or InitData, because every other method uses the fields it fills.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace selnoLio
{
    /// <summary>
    /// Not a MonoBehaviour, so every timed effect runs as a coroutine on GameDoor.Instance.
    /// </summary>
    class dlg_gameanswer
    {
        /// <summary>
        /// The holder supplies GetLXS() for the out-of-stock figures and NextQuestion() once an
        /// answer has been shown.
        /// </summary>
        public dlg_gameanswer(answer a)
        {
            m_holder = a;
        }

        /// <summary>
        /// Run once, after the UICanvas hierarchy exists; a second call would add a second listener
        /// to each button.
        /// </summary>
        public void Init()
        {
            m_dlg = Helper.GetComponentType<RectTransform>("UICanvas/dlggameanswer");
            m_gfx = Helper.GetGameObject("UICanvas/dlggameanswer/bg/asker");
            m_bombGfx = Helper.GetGameObject("UICanvas/dlggameanswer/bg/bomb");
            m_iceGfx = Helper.GetGameObject("UICanvas/dlggameanswer/bg/ice");
            // The bomb and ice effects start hidden and appear only for the one second of
            // HideAnswer or AddExtraTime.
            m_bombGfx.SetActive(false);
            m_iceGfx.SetActive(false);

            m_tips1 = Helper.GetGameObject("UICanvas/dlggameanswer/tips1");
            m_tips2 = Helper.GetGameObject("UICanvas/dlggameanswer/tips2");
            m_tips1Tex = Helper.GetComponentType<Text>("UICanvas/dlggameanswer/tips1/Text");
            m_tips2Tex = Helper.GetComponentType<Text>("UICanvas/dlggameanswer/tips2/Text");
            // Both tips stay hidden until ShowTips1 or ShowTips2 moves one over a target and shows
            // it for a second.
            m_tips1.SetActive(false);
            m_tips2.SetActive(false);
            m_prop1 = Helper.GetGameObject("UICanvas/dlggameanswer/bg/item1btn");
            m_prop2 = Helper.GetGameObject("UICanvas/dlggameanswer/bg/item2btn");
            m_moneybg = Helper.GetGameObject("UICanvas/dlggameanswer/bg/money_bg");


            m_answer1Obj = Helper.GetGameObject("UICanvas/dlggameanswer/bg/answer1");
            m_answer2Obj = Helper.GetGameObject("UICanvas/dlggameanswer/bg/answer2");
            m_answer3Obj = Helper.GetGameObject("UICanvas/dlggameanswer/bg/answer3");
            m_answer4Obj = Helper.GetGameObject("UICanvas/dlggameanswer/bg/answer4");


            m_question = Helper.GetComponentType<Text>("UICanvas/dlggameanswer/bg/question");
            m_answer1 = Helper.GetComponentType<Text>("UICanvas/dlggameanswer/bg/answer1/Text");
            m_answer2 = Helper.GetComponentType<Text>("UICanvas/dlggameanswer/bg/answer2/Text");
            m_answer3 = Helper.GetComponentType<Text>("UICanvas/dlggameanswer/bg/answer3/Text");
            m_answer4 = Helper.GetComponentType<Text>("UICanvas/dlggameanswer/bg/answer4/Text");
            m_contributeName = Helper.GetComponentType<Text>("UICanvas/dlggameanswer/bg/name");
            m_money = Helper.GetComponentType<Text>("UICanvas/dlggameanswer/bg/money");
            m_item1Count = Helper.GetComponentType<Text>("UICanvas/dlggameanswer/bg/item1count");
            m_item2Count = Helper.GetComponentType<Text>("UICanvas/dlggameanswer/bg/item2count");
            m_item1Name = Helper.GetComponentType<Text>("UICanvas/dlggameanswer/bg/item1name");
            m_item2Name = Helper.GetComponentType<Text>("UICanvas/dlggameanswer/bg/item2name");

     
            m_answerBtn1 = Helper.GetComponentType<UnityEngine.UI.Button>("UICanvas/dlggameanswer/bg/answer1");
            // Each answer button only emits its index, 0 to 3 in button order; judging happens in
            // OnAnswerQuestion, which receives the message through the registration at the end of
            // Init.
            m_answerBtn1.onClick.AddListener(delegate ()
            {
                MsgManager.EmitMsg(MSG_TYPE1.ANSWER_QUESTION, 0);
            });
            m_answerBtn2 = Helper.GetComponentType<UnityEngine.UI.Button>("UICanvas/dlggameanswer/bg/answer2");
            m_answerBtn2.onClick.AddListener(delegate ()
            {
                MsgManager.EmitMsg(MSG_TYPE1.ANSWER_QUESTION, 1);
            });
            m_answerBtn3 = Helper.GetComponentType<UnityEngine.UI.Button>("UICanvas/dlggameanswer/bg/answer3");
            m_answerBtn3.onClick.AddListener(delegate ()
            {
                MsgManager.EmitMsg(MSG_TYPE1.ANSWER_QUESTION, 2);
            });
            m_answerBtn4 = Helper.GetComponentType<UnityEngine.UI.Button>("UICanvas/dlggameanswer/bg/answer4");
            m_answerBtn4.onClick.AddListener(delegate ()
            {
                MsgManager.EmitMsg(MSG_TYPE1.ANSWER_QUESTION, 3);
            });
            m_item1Btn = Helper.GetComponentType<UnityEngine.UI.Button>("UICanvas/dlggameanswer/bg/item1btn");
            m_item1Btn.onClick.AddListener(delegate ()
            {
              
                // The cap is checked against uses counted by UsePropReturn, not against clicks;
                // once three are counted, a click shows the limit tip over the button instead of
                // emitting USE_PROP1.
                if (m_usedProp1Count < 3)
                {
                    MsgManager.EmitMsg(MSG_TYPE0.USE_PROP1);
                }
                else
                {
                    ShowTips2(m_prop1, "已到使用上限");
                }

            });
            m_item2Btn = Helper.GetComponentType<UnityEngine.UI.Button>("UICanvas/dlggameanswer/bg/item2btn");
            m_item2Btn.onClick.AddListener(delegate ()
            {
                // Same three-use rule as the first prop, with its count coming from
                // UsePropReturn(2).
                if (m_usedProp2Count < 3)
                {
                    MsgManager.EmitMsg(MSG_TYPE0.USE_PROP2);
                }
                else
                {
                    ShowTips2(m_prop2, "已到使用上限");
                }

            });
            m_contributeHead = Helper.GetComponentType<Image>("UICanvas/dlggameanswer/bg/head");

            m_flag1NO = Helper.GetComponentType<Image>("UICanvas/dlggameanswer/bg/answer1/flagno");
            m_flag1YES = Helper.GetComponentType<Image>("UICanvas/dlggameanswer/bg/answer1/flagyes");

            m_flag2NO = Helper.GetComponentType<Image>("UICanvas/dlggameanswer/bg/answer2/flagno");
            m_flag2YES = Helper.GetComponentType<Image>("UICanvas/dlggameanswer/bg/answer2/flagyes");

            m_flag3NO = Helper.GetComponentType<Image>("UICanvas/dlggameanswer/bg/answer3/flagno");
            m_flag3YES = Helper.GetComponentType<Image>("UICanvas/dlggameanswer/bg/answer3/flagyes");

            m_flag4NO = Helper.GetComponentType<Image>("UICanvas/dlggameanswer/bg/answer4/flagno");
            m_flag4YES = Helper.GetComponentType<Image>("UICanvas/dlggameanswer/bg/answer4/flagyes");
            m_answer1bg = Helper.GetComponentType<Image>("UICanvas/dlggameanswer/bg/answer1/Image");
            m_answer2bg = Helper.GetComponentType<Image>("UICanvas/dlggameanswer/bg/answer2/Image");
            m_answer3bg = Helper.GetComponentType<Image>("UICanvas/dlggameanswer/bg/answer3/Image");
            m_answer4bg = Helper.GetComponentType<Image>("UICanvas/dlggameanswer/bg/answer4/Image");
      
            // Subscribes to the same message the answer buttons emit, so a click reaches
            // OnAnswerQuestion with its index.
            MsgManager.Register<int>(MSG_TYPE1.ANSWER_QUESTION, OnAnswerQuestion);


        }

        /// <summary>
        /// Shows or hides by moving the dialog between Helper.CENTER_POS and Helper.INVALID_POS;
        /// the GameObject itself is not deactivated.
        /// </summary>
        public void Show(bool show)
        {
            if (show)
            {
                m_dlg.anchoredPosition = Helper.CENTER_POS;
                // Each showing resets the per-showing prop limits and icon-swap flags;
                // changeIconBgAndCount(true) then repaints both prop icons and counts.
                m_usedProp1Count = 0;
                m_usedProp2Count = 0;
                m_prop1BgChanged = false;
                m_prop2BgChanged = false;
                // These stock texts are rewritten right after by changeIconBgAndCount, which shows
                // a different figure when a stock is zero or less.
                m_item1Count.text = GameDataPool.s_ud.tanghulu.ToString();
                m_item2Count.text = GameDataPool.s_ud.binggun.ToString();
                changeIconBgAndCount(true);

                // The asker animation plays only while the dialog is shown; without a
                // UISpriteAnimation component nothing animates.
                UISpriteAnimation sa = m_gfx.GetComponent<UISpriteAnimation>();
                if (null != sa)
                {
                    sa.Play();
                }
            }
            else
            {
                UISpriteAnimation sa = m_gfx.GetComponent<UISpriteAnimation>();
                if (null != sa)
                {
                    sa.Stop();
                }
                m_dlg.anchoredPosition = Helper.INVALID_POS;
            }
        }

        /// <summary>
        /// For each prop, a stock of zero or less swaps the icon to Bg2 once (guarded by its flag)
        /// and shows m_perBuyNCount times lianxisai.BUY instead of the stock, e.g. 2 and 10 give
        /// "20". With stock left, the Bg icon is reloaded only when init is true, that is from
        /// Show, so later refreshes just rewrite the stock text.
        /// </summary>
        private void changeIconBgAndCount(bool init)
        {
            if (GameDataPool.s_ud.tanghulu <= 0)
            {
                if (!m_prop1BgChanged)
                {
                    m_prop1BgChanged = true;
                    // If the texture fails to load, the current sprite stays, but the flag is
                    // already set, so there is no retry until Show clears it.
                    UnityEngine.Texture2D tex = Resources.Load(Bg2) as UnityEngine.Texture2D;
                    if (tex != null)
                    {
                        Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                        m_item1Btn.image.sprite = s;
                    }
                }
                m_item1Count.text = (m_holder.GetLXS().m_perBuy1Count * lianxisai.BUY).ToString();

            }
            else
            {
                if (init)
                {
                    UnityEngine.Texture2D tex = Resources.Load(Bg) as UnityEngine.Texture2D;
                    if (tex != null)
                    {
                        Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                        m_item1Btn.image.sprite = s;
                    }
                }
                m_item1Count.text = GameDataPool.s_ud.tanghulu.ToString();
            }
            if (GameDataPool.s_ud.binggun <= 0)
            {
                
                if (!m_prop2BgChanged)
                {
                    m_prop2BgChanged = true;
                    UnityEngine.Texture2D tex = Resources.Load(Bg2) as UnityEngine.Texture2D;
                    if (tex != null)
                    {
                        Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                        m_item2Btn.image.sprite = s;
                    }
                }
                m_item2Count.text = (m_holder.GetLXS().m_perBuy2Count * lianxisai.BUY).ToString();
            }
            else
            {
                if (init)
                {
                    UnityEngine.Texture2D tex = Resources.Load(Bg) as UnityEngine.Texture2D;
                    if (tex != null)
                    {
                        Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                        m_item2Btn.image.sprite = s;
                    }
                }
                m_item2Count.text = GameDataPool.s_ud.binggun.ToString();
            }
        }

        /// <summary>
        /// idx chooses where the +/- tip floats: 1 and 2 over the prop buttons, 0 over the money
        /// background. Any other idx shows no tip but still refreshes money and prop displays, e.g.
        /// (0, false, 50) shows "-50" over the money.
        /// </summary>
        public void OnMoneyCountChange(int idx, bool add, int num)
        {
            m_money.text = GameDataPool.s_ud.Money.ToString();
            if (idx == 1)
            {
                ShowTips1(m_prop1, add, num);
            }
            else if (idx == 2)
            {
                ShowTips1(m_prop2, add, num);
            }
            else if (idx == 0)
            {
                ShowTips1(m_moneybg, add, num);
            }
            changeIconBgAndCount(false);
        }
        /// <summary>
        /// Floats a "- 1" tip over prop 1 or 2; any other idx only refreshes the icons and counts.
        /// </summary>
        public void OnPropCountUpdate(int idx)
        {
            if (idx == 1)
            {
                ShowTips2(m_prop1, "- 1");
            }
            else if (idx == 2)
            {
                ShowTips2(m_prop2, "- 1");
            }
            changeIconBgAndCount(false);
        }
        /// <summary>
        /// Counts confirmed prop uses; the item button handlers compare these with 3. Values other
        /// than 1 and 2 are ignored.
        /// </summary>
        public void UsePropReturn(int i)
        {
            if (i == 1)
            {
                m_usedProp1Count++;
            }
            else if (i == 2)
            {
                m_usedProp2Count++;
            }

        }

        /// <summary>
        /// Resets per-question state: all four answers visible, backgrounds and right/wrong flags
        /// hidden, and every m_removedCache slot back to -1, so HideOneWrongAnswer can remove
        /// answers again.
        /// </summary>
        private void HildAllFlags()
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
            for(int i = 0; i < m_removedCache.Length; i++)
            {
                m_removedCache[i] = -1;
            }
        }

        /// <summary>
        /// data.Answers must hold at least four entries, or the indexing below throws. Setting
        /// m_enable re-opens answering, which OnAnswerQuestion closed after the previous answer.
        /// </summary>
        public void InitData(QuestionData data)
        {
            m_enable = true;
            HildAllFlags();
            m_questiondata = data;

            m_question.text = data.Question;
            m_answer1.text = data.Answers[0].Answer;
            m_answer2.text = data.Answers[1].Answer;
            m_answer3.text = data.Answers[2].Answer;
            m_answer4.text = data.Answers[3].Answer;


        }

        /// <summary>
        /// Places the tip at g's world position and hides it again after one second through
        /// _ShowTips(1, 1).
        /// </summary>
        private void ShowTips1(GameObject g , string msg )
        {
            m_tips1.SetActive(true);
            m_tips1Tex.text = msg;
            m_tips1.transform.position = g.transform.position;
            UIPosAnim sa = m_tips1.GetComponent<UIPosAnim>();
            if (null != sa)
            {
                sa.Play();
            }
            GameDoor.Instance.StartCoroutine(_ShowTips(1, 1));
        }
        private void ShowTips1(GameObject g, bool add , int  num)
        {
            // add true with num 30 gives "+30"; add false with num 5 gives "-5".
            string msg = (add ? "+" : "-") + num;
            ShowTips1(g , msg);
        }
        /// <summary>
        /// The default "- 1" is used by OnPropCountUpdate; the item buttons pass the limit text
        /// instead.
        /// </summary>
        private void ShowTips2(GameObject g, string msg = "- 1")
        {
            m_tips2.SetActive(true);
            m_tips2Tex.text = msg;
            m_tips2.transform.position = g.transform.position;
     
            UIPosAnim sa = m_tips2.GetComponent<UIPosAnim>();
            if (null != sa)
            {
                sa.Play();
            }
            GameDoor.Instance.StartCoroutine(_ShowTips(2, 1));
        }
        /// <summary>
        /// idx 1 hides tips1; any other idx hides tips2.
        /// </summary>
        public IEnumerator _ShowTips(int idx, int waitSeconds )
        {
            yield return new WaitForSeconds(waitSeconds);
            if (idx == 1)
            {
                m_tips1.SetActive(false);
            }
            else
            {
                m_tips2.SetActive(false);
            }
        }
        /// <summary>
        /// Only a one-second ice effect; no timer value is changed here.
        /// </summary>
        public void AddExtraTime()
        {
            m_iceGfx.SetActive(true);
            UIImgAlphaAnim sa = m_iceGfx.GetComponent<UIImgAlphaAnim>();
            if (null != sa)
            {
                sa.Play();
            }
            GameDoor.Instance.StartCoroutine(_AddExtraTime(1));
        }
        public IEnumerator _AddExtraTime(int waitSeconds)
        {
            yield return new WaitForSeconds(waitSeconds);
            m_iceGfx.SetActive(false);
        }
        /// <summary>
        /// Hides the first wrong answer whose m_removedCache slot is still -1 and marks that slot
        /// 1; the break means one call removes at most one answer. The correct slot is never
        /// marked, so at most three slots can be marked.
        /// </summary>
        public void HideOneWrongAnswer()
        {
            for(int i = 0;  i < m_questiondata.Answers.Count; i++ )
            {
                if(m_questiondata.Correct == i)
                {
                    continue;
                }
                if(m_removedCache[i] != -1)
                {
                    continue;
                }
                m_removedCache[i] = 1;
                if (i == 0)
                {
                    HideAnswer(m_answer1Obj);
                  
                }
                else if (i == 1)
                {
                    HideAnswer(m_answer2Obj);

                }
                else if (i == 2)
                {
                    HideAnswer(m_answer3Obj);

                }
                else if (i == 3)
                {
                    HideAnswer(m_answer4Obj);

                }
                break;
            }
            // Example: with Correct = 2, successive calls hide answers 0, 1 and 3; after the third
            // the count reaches 3 and the question is answered correctly for the player. That call
            // is dropped by OnAnswerQuestion's guards if the question is already answered.
            int removedCount = 0;
            for (int i = 0; i < m_removedCache.Length; i++)
            {
                if (m_removedCache[i] != -1)
                {
                    removedCount++;
                }
            }
            if (removedCount >= 3)
            {
                OnAnswerQuestion(m_questiondata.Correct);
            }
        }
        /// <summary>
        /// Plays the single shared bomb effect at g's position, then _HideAnswer deactivates g and
        /// the bomb after one second.
        /// </summary>
        private void HideAnswer(GameObject g)
        {
            m_bombGfx.SetActive(true);
            m_bombGfx.transform.position = g.transform.position;
            UISpriteAnimation sa = m_bombGfx.GetComponent<UISpriteAnimation>();
            if (null != sa)
            {
                sa.Play();
            }
            GameDoor.Instance.StartCoroutine(_HideAnswer(1 ,g));
        }
        public IEnumerator _HideAnswer(int waitSeconds , GameObject g)
        {
            yield return new WaitForSeconds(waitSeconds);
            g.SetActive(false);
            m_bombGfx.SetActive(false);
        }
     

        /// <summary>
        /// Ignored before any InitData, after OnAnswerStop until OnAnswerStart, and once this
        /// question is answered; m_enable is cleared below, so later clicks do nothing until
        /// InitData.
        /// </summary>
        void OnAnswerQuestion(int idx)
        {
            if(null == m_questiondata )
            {
                return;
            }

            if( m_gameFinish )
            {
                return;
            }

            

            if (!m_enable)
            {
                return;
            }
            // A wrong pick gets the NO flag, and the correct answer then gets YES, so the player
            // sees both.
            bool success = m_questiondata.Correct == idx;
            successOrFauledFlag(idx, success);
            if (!success)
            {
                successOrFauledFlag(m_questiondata.Correct, true);
            }

            MsgManager.EmitMsg<bool>(MSG_TYPE1.ANSWER_RESULT, success );
            m_enable = false;
            // The two-second wait leaves the flags visible before the holder loads the next
            // question.
            GameDoor.Instance.StartCoroutine(NextQuestion(2));
        }

        /// <summary>
        /// idx outside 0–3 falls to default and shows no flag.
        /// </summary>
        private void successOrFauledFlag(int idx , bool bsuccess)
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
                default:
                    break;

            }
        }

        /// <summary>
        /// Runs on GameDoor.Instance after waitSeconds; OnAnswerStop does not cancel one already
        /// started.
        /// </summary>
        public IEnumerator NextQuestion(int waitSeconds)
        {
            yield return new WaitForSeconds(waitSeconds);
            m_holder.NextQuestion();
        }
        public void OnAnswerMoneyChange()
        {
            m_money.text = GameDataPool.s_ud.Money.ToString();
        }
        /// <summary>
        /// Blocks OnAnswerQuestion until OnAnswerStart clears the flag.
        /// </summary>
        public void OnAnswerStop()
        {
            m_gameFinish = true;

        }
        public void OnAnswerStart()
        {
            m_gameFinish = false;
            OnAnswerMoneyChange();
        }

        #region  成员变量

        private answer m_holder;
        private QuestionData m_questiondata;
        bool m_enable;
        bool m_gameFinish;
        /// <summary>
        /// One slot per answer: -1 still shown, 1 removed by HideOneWrongAnswer; reset by
        /// HildAllFlags.
        /// </summary>
        private int[] m_removedCache = new int[4];



        /// <summary>
        /// True once a prop's icon has been swapped to Bg2 since the last Show, so the texture is
        /// loaded only once.
        /// </summary>
        private bool m_prop1BgChanged;
        private bool m_prop2BgChanged;


        /// <summary>
        /// Confirmed uses since the last Show; three blocks further use requests.
        /// </summary>
        private int m_usedProp1Count;
        private int m_usedProp2Count;


        RectTransform m_dlg;

        GameObject m_gfx;
        GameObject m_bombGfx;
        GameObject m_iceGfx;
        GameObject m_answer1Obj;
        GameObject m_answer2Obj;
        GameObject m_answer3Obj;
        GameObject m_answer4Obj;

        Text m_question;
        Text m_answer1;
        Text m_answer2;
        Text m_answer3;
        Text m_answer4;
        Text m_contributeName;
        Text m_money;
        Text m_item1Count;
        Text m_item2Count;
        Text m_item1Name;
        Text m_item2Name;



        UnityEngine.UI.Button m_answerBtn1;
        UnityEngine.UI.Button m_answerBtn2;
        UnityEngine.UI.Button m_answerBtn3;
        UnityEngine.UI.Button m_answerBtn4;

        UnityEngine.UI.Button m_item1Btn;
        UnityEngine.UI.Button m_item2Btn;

        UnityEngine.UI.Image m_contributeHead;

        UnityEngine.UI.Image m_flag1NO;
        UnityEngine.UI.Image m_flag1YES;

        UnityEngine.UI.Image m_flag2NO;
        UnityEngine.UI.Image m_flag2YES;

        UnityEngine.UI.Image m_flag3NO;
        UnityEngine.UI.Image m_flag3YES;

        UnityEngine.UI.Image m_flag4NO;
        UnityEngine.UI.Image m_flag4YES;

        UnityEngine.UI.Image m_answer1bg;
        UnityEngine.UI.Image m_answer2bg;
        UnityEngine.UI.Image m_answer3bg;
        UnityEngine.UI.Image m_answer4bg;


        GameObject m_tips1;
        GameObject m_tips2;
        Text m_tips1Tex;
        Text m_tips2Tex;


        GameObject m_prop1;
        GameObject m_prop2;

        GameObject m_moneybg;

        /// <summary>
        /// Resources paths for the prop icon: Bg while in stock, Bg2 when the stock is zero or
        /// less.
        /// </summary>
        static string Bg = "item/item_number";
        static string Bg2 = "item/item_number1";
        #endregion
    }

}
