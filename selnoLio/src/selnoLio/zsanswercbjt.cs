/*
 * Runs a timed answering round. Init builds the dlg_zsgamecbjt view, creates the countdown
 * enumerator and subscribes handlers to MsgManager keys; Show(true) then resets the counts and
 * starts a 300-second countdown on GameDoor's coroutine runner. Each answer result updates the
 * success or failure count and the score. Once every QuestionManager question is answered, or the
 * countdown reaches zero, the timer stops, ZSANSWER_STOP is emitted and a dlg_tishi dialog opens.
 * Clicking that dialog emits the final score for balancing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace selnoLio
{
    class zsanswercbjt
    {
        /// <summary>
        /// Round length in seconds: the countdown starts here, drops by one each second, and
        /// AddExtraTime never lets it exceed this value.
        /// </summary>
        static int s_timeInterval = 300;
        zhengshisai m_zss;
        dlg_zsgamecbjt m_cbjt;

        /// <summary>
        /// Seconds left, kept as a float so that dividing by s_timeInterval gives the 0 to 1 value
        /// passed to SetTimeValue; it stays 0 until the first StartTimer.
        /// </summary>
        float m_allIntervalCounter = 0.0f;
        /// <summary>
        /// A single enumerator, created in Init and reused by every StartTimer and StopTimer pair,
        /// so a restart resumes the same loop instead of starting a fresh one.
        /// </summary>
        IEnumerator Counter;

        int m_success = 0;
        int m_failed = 0;
        int m_score = 0;
        int m_money = 0;

        public zsanswercbjt(zhengshisai zss)
        {
            m_zss = zss;
        }
        /// <summary>
        /// Must run before Show or Start, because it creates the view and the enumerator those
        /// methods use.
        /// </summary>
        public bool Init()
        {
            m_cbjt = new dlg_zsgamecbjt(this);
            m_cbjt.Init();
            m_cbjt.Show(false);
            Counter = timerCounter();

            MsgManager.Register(MSG_TYPE0.ZSTIMERSUP, OnTimesUp);
            MsgManager.Register(MSG_TYPE0.ZSANSWER_FINISH, OnAnswerFinish);

            MsgManager.Register<bool>(MSG_TYPE1.ZSANSWER_RESULT, OnAnswerResult);

            MsgManager.Register(MSG_TYPE0.ZSTISHI_GONGXIWANCHENG_CLICK, OnTishiGongxiwanchengClick);
            MsgManager.Register(MSG_TYPE0.ZSTISHI_TIMEUP_CLICK, OnTishiTimeupClick);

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
            MsgManager.EmitMsg(MSG_TYPE0.ZSANSWER_START);
            StartTimer();
        }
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
         
        /// <summary>
        /// Shared by the time-up path and the all-answered path, so both stop the countdown and
        /// announce ZSANSWER_STOP before their dialog appears.
        /// </summary>
        void AnswerEndCleanup()
        {
            StopTimer();
            MsgManager.EmitMsg(MSG_TYPE0.ZSANSWER_STOP);
        }
        void OnTishiGongxiwanchengClick()
        {
             // Sends the accumulated score and 0 as the two values of the balancing message.
             MsgManager.EmitMsg(MSG_TYPE2.ZSANSWER_STOP_2_BALANCE, m_score, 0);

        }
        void OnTishiTimeupClick()
        {
            MsgManager.EmitMsg(MSG_TYPE2.ZSANSWER_STOP_2_BALANCE, m_score, 0);
        }


        /// <summary>
        /// Example: with 10 questions, 7 correct and 3 wrong answers give a score of 35, and the
        /// tenth result emits ZSANSWER_FINISH, which OnAnswerFinish in this class handles.
        /// </summary>
        void OnAnswerResult(bool result)
        {
            if (result)
            {
                m_success++;
                m_score += 5;
                m_cbjt.SetSuccess(m_success);
                m_cbjt.SetScore(m_score);

                // Reports only this answer's 5 points, not the running total.
                m_zss.ReportScore(5);

                SoundManager.Instance.PlaySfx(SFX_TYPE.RIGHT);
            }
            else
            {
                m_failed++;
                m_cbjt.SetFailed(m_failed);
                SoundManager.Instance.PlaySfx(SFX_TYPE.WRONG);
            }

            if (m_success + m_failed >= QuestionManager.Instance.Count)
            {
                MsgManager.EmitMsg(MSG_TYPE0.ZSANSWER_FINISH);
            }
        }

        public void AddExtraTime(int t)
        {
            // A counter at or below 0 means the round has not started or has run out, so no time
            // is added.
            if (m_allIntervalCounter <= 0)
            {
                return;
            }
            m_allIntervalCounter += t;
            // Example: 290 seconds left plus 20 would make 310, which is clamped to 300.
            if (m_allIntervalCounter >= s_timeInterval)
            {
                m_allIntervalCounter = s_timeInterval;
            }
        }

        public void StartTimer()
        {
            m_allIntervalCounter = s_timeInterval;
            m_cbjt.SetTimeValue(m_allIntervalCounter / s_timeInterval);
            GameDoor.Instance.StartCoroutine(Counter);
        }

        public void StopTimer()
        {
            GameDoor.Instance.StopCoroutine(Counter);
        }

        IEnumerator timerCounter()
        {
            while (true)
            {
                yield return new UnityEngine.WaitForSeconds(1);
                m_allIntervalCounter--;
                // Example: with 150 seconds left, the value passed is 150 / 300 = 0.5.
                m_cbjt.SetTimeValue(m_allIntervalCounter / s_timeInterval);
                // Past zero the loop keeps running and would emit this message again each second;
                // OnTimesUp, registered for it, calls StopTimer to end the loop.
                if (m_allIntervalCounter <= 0)
                {
                    MsgManager.EmitMsg(MSG_TYPE0.ZSTIMERSUP);
                    yield return null;
                }
            }
        }
    }
}
