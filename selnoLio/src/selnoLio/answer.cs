/*
 * Wraps one dlg_gameanswer dialog and relays the player's actions to it. Init builds and hides the
 * dialog and subscribes to money-change messages. Show loads the next question from
 * QuestionManager before changing visibility, and the remaining public methods pass straight
 * through to the dialog. Init must run before any other call, because most methods use the dialog
 * without a null check.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;

namespace selnoLio
{
    class answer
    {
        dlg_gameanswer m_answer = null;

        public List<int> m_questionID = new List<int>();

        lianxisai m_lxs = null;
        public answer(lianxisai lxs)
        {
            m_lxs = lxs;
        }

        /// <summary>
        /// Always returns true. The dialog stays hidden until Show is called.
        /// </summary>
        public bool Init()
        {
            m_answer = new dlg_gameanswer(this);
            m_answer.Init();
            m_answer.Show(false);

            MsgManager.Register(MSG_TYPE0.ANSWER_MONEY_CHANGE, new Callback(OnAnswerMoneyChange));
            return true;
        }

        public void Show(bool s)
        {
            // NextQuestion runs for both Show(true) and Show(false), so hiding the dialog also
            // pulls the next question from QuestionManager.
            NextQuestion();
            m_answer.Show(s);
        }

        public lianxisai GetLXS()
        {
            return m_lxs;
        }

        public void NextQuestion()
        {
            QuestionData data = QuestionManager.Instance.GetNextQuestion();
            m_answer.InitData(data);
        }

        public void HideOneWrongAnswer()
        {
            m_answer.HideOneWrongAnswer();
        }

        public void AddExtraTime()
        {
            m_answer.AddExtraTime();
        }

        /// <summary>
        /// Reached through MsgManager once Init has registered it; it only passes the change on to
        /// the dialog.
        /// </summary>
        void OnAnswerMoneyChange()
        {
            if (m_answer != null)
            {
                m_answer.OnAnswerMoneyChange();
            }
        }

        #region 答题状态的过度下 则停止用户操作
        /// <summary>
        /// SetAnswerStop and SetAnswerStart together switch whether the dialog accepts answers.
        /// Both do nothing before Init.
        /// </summary>
        public void SetAnswerStop()
        {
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
        #endregion

        #region 增加按钮变少表示
        public void PropCountUpdate(int idx)
        {
            m_answer.OnPropCountUpdate(idx);
        }
        #endregion

        #region 奖励粮食和点赞
        /// <summary>
        /// 答题获得粮食和点赞
        /// </summary>
        /// <param name="idx">1:表示粮食 2:表示点赞 3:表示复活卡四叶草</param>
        /// <param name="num">粮食和点赞的数量，若是复活卡或者四叶草则此值无效</param>
        public void GameMoneyCountUpdate(int idx, bool add, int num)
        {
            m_answer.OnMoneyCountChange(idx, add, num);
        }
        #endregion
        #region 道具换粮食返回
        public void UsePropReturn(int i)
        {
            m_answer.UsePropReturn(i);
        }
        #endregion
    }


}
