/*
 * Runs one timed answering session: it counts right and wrong answers, adds up score and money,
 * and runs a 120-second countdown as a coroutine on GameDoor. Init must run first, because it
 * builds the dialog, creates the single timer enumerator and registers the handlers. Start resets
 * the totals, emits ANSWER_START and starts the timer. Each ANSWER_RESULT updates the totals, and
 * once every question is answered it emits ANSWER_FINISH. TIMERSUP or ANSWER_FINISH stops the
 * timer, emits ANSWER_STOP and opens a prompt, and clicking that prompt emits
 * ANSWER_STOP_2_BALANCE with the score and money.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;


namespace selnoLio
{
    class answercbjt
    {
        private lianxisai m_lxs;
        private dlg_gamecbjt m_cbjt;

        /// <summary>
        /// Session length in seconds. The time bar shows remaining / s_timeInterval, so 60 seconds
        /// left shows as 0.5.
        /// </summary>
        private static int s_timeInterval = 120;
        /// <summary>
        /// Seconds left in the session, kept as a float. It is set to s_timeInterval on start and
        /// drops by 1 on each tick.
        /// </summary>
        private float m_allIntervalCounter;

        /// <summary>
        /// One enumerator made once in Init, so StopTimer stops the same instance that StartTimer
        /// launched.
        /// </summary>
        private IEnumerator Counter;

        private int m_success;
        private int m_failed;
        private int m_score;
        private int m_money;

        public answercbjt(lianxisai lxs)
        {
            m_lxs = lxs;
        }

        public bool Init()
        {
            m_cbjt = new dlg_gamecbjt(this);
            m_cbjt.Init();
            m_cbjt.Show(false);

            Counter = timerCounter();

            // These handlers drive the session's end. Timeout and finish both run
            // AnswerEndCleanup, and each prompt click sends the totals on to balancing.
            MsgManager.Register(MSG_TYPE0.TIMERSUP, OnTimesUp);
            MsgManager.Register(MSG_TYPE0.ANSWER_FINISH, OnAnswerFinish);
            MsgManager.Register<bool>(MSG_TYPE1.ANSWER_RESULT, OnAnswerResult);

            MsgManager.Register(MSG_TYPE0.TISHI_GONGXIWANCHENG_CLICK, OnTishiGongxiwanchengClick);
            MsgManager.Register(MSG_TYPE0.TISHI_TIMEUP_CLICK, OnTishiTimeupClick);
            return true;
        }

        public void Show(bool bshow)
        {
            m_cbjt.Show(bshow);

            if (bshow)
            {
                Start();
            }
        }

        void cleanData()
        {
            m_success = 0;
            m_failed = 0;
            m_score = 0;
            m_money = 0;
        }

        public void Start()
        {
            cleanData();
            m_cbjt.SetScore(0);
            m_cbjt.SetSuccess(0);
            m_cbjt.SetFailed(0);

            MsgManager.EmitMsg(MSG_TYPE0.ANSWER_START);
            //开始计时
            StartTimer();
        }


        //倒计时时间到
        void OnTimesUp()
        {
            AnswerEndCleanup();
            dlg_tishi.Instance.DoModel(dlg_tishi.STATE_TYPE.TIME_UP, 0, 0, 0, 0);
        }

        void OnAnswerFinish()
        {
            AnswerEndCleanup();
            dlg_tishi.Instance.DoModel(dlg_tishi.STATE_TYPE.GONGXIWANCHANG, 0, 0, 0, 0);
        }

        void AnswerEndCleanup()
        {
            //停止计时
            StopTimer();
            MsgManager.EmitMsg(MSG_TYPE0.ANSWER_STOP);
        }

        void OnTishiGongxiwanchengClick()
        {
            // Both end prompts send the same balance message, carrying the totals gathered so far.
            MsgManager.EmitMsg(MSG_TYPE2.ANSWER_STOP_2_BALANCE, m_score, m_money);
        }

        void OnTishiTimeupClick()
        {
            MsgManager.EmitMsg(MSG_TYPE2.ANSWER_STOP_2_BALANCE, m_score, m_money);
        }

        // true = 正确 false = 错误
        void OnAnswerResult(bool result)
        {
            // A right answer adds 5 score and 2 money here, reports 5 to lianxisai and asks the
            // server for +2 money. A wrong answer only raises the fail count.
            if (result)
            {
                m_success++;
                m_score += 5;
                m_money += 2;
                m_cbjt.SetSuccess(m_success);
                m_cbjt.SetScore(m_score);
                m_lxs.ReportScore(5);
                GameMain.m_httpClient.QueryChangeRes(HttpClient.RES_TYPE.MONEY, 2, true, false, HttpClient.REASON.RES_ADD_MONEY_RIGHT);

                SoundManager.Instance.PlaySfx(SFX_TYPE.RIGHT);
            }
            else
            {
                m_failed++;
                m_cbjt.SetFailed(m_failed);

                SoundManager.Instance.PlaySfx(SFX_TYPE.WRONG);
            }


            // The session ends when the number answered reaches the question count. For example,
            // with 10 questions, 7 right and 3 wrong emits ANSWER_FINISH, and this class handles
            // that itself in OnAnswerFinish.
            if (m_success + m_failed >= QuestionManager.Instance.Count)
            {
                MsgManager.EmitMsg(MSG_TYPE0.ANSWER_FINISH);
            }
        }
        
        public void AddExtraTime(int t)
        {
            // Extra time is ignored once the countdown has reached zero.
            if (m_allIntervalCounter <= 0)
                return;

            m_allIntervalCounter += t;
            // Added time is capped at the full length: 115 + 10 gives 120, not 125.
            if (m_allIntervalCounter >= s_timeInterval)
                m_allIntervalCounter = s_timeInterval;
        }

        public void StartTimer()
        {
            // Refills the counter and shows a full bar before the first one-second tick.
            m_allIntervalCounter = s_timeInterval;
            m_cbjt.SetTimeValue(m_allIntervalCounter / s_timeInterval);
            GameDoor.Instance.StartCoroutine(Counter);
        }
        public void StopTimer()
        {
            GameDoor.Instance.StopCoroutine(Counter);
        }

        private IEnumerator timerCounter()
        {
            while (true)
            {
                yield return new WaitForSeconds(1);
                m_allIntervalCounter-=1.0f;
                m_cbjt.SetTimeValue(m_allIntervalCounter / s_timeInterval);
                // On reaching zero it emits TIMERSUP. The handler for that, OnTimesUp, calls
                // StopTimer, which halts this coroutine.
                if (m_allIntervalCounter <= 0)
                {
                    MsgManager.EmitMsg(MSG_TYPE0.TIMERSUP);
                    yield return null;
                }
            }
        }

    }
}
