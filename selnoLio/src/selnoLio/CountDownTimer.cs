/*
 * Runs a per-second countdown as a coroutine hosted on GameDoor.Instance, reporting the remaining
 * seconds through one callback and the end through another. Start resets the count and restarts
 * the coroutine, Stop ends it, and AddExtraTime shifts the remaining count while it runs. Example:
 * Start(3, cb, up) calls cb(3) at once, then cb(2), cb(1) and cb(0) one second apart, with up(0)
 * after the last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace selnoLio
{
    public class CountDownTimer
    {
        private float m_totalSeconds = 1;
        private float m_allIntervalCounter;
        private Time1sCallback m_cb;
        private TimeUpCallback m_timeupCB;
        public bool m_forceStop;
        private Coroutine m_counter;

        public void Start(int seconds, Time1sCallback cb, TimeUpCallback timeupCB)
        {
            m_totalSeconds = seconds;
            m_cb = cb;
            m_timeupCB = timeupCB;
            m_forceStop = false;
            // An earlier coroutine is stopped first, so restarting never leaves two counters
            // ticking.
            StopTimer();
            StartTimer();
        }

        public void Stop()
        {
            m_forceStop = true;
            StopTimer();
        }

        /// <summary>
        /// Extends a running count: with 2 seconds left, AddExtraTime(5) makes the next tick report
        /// 6.
        /// </summary>
        public void AddExtraTime(int t)
        {
            m_allIntervalCounter += t;
        }

        private void StartTimer()
        {
            m_allIntervalCounter = m_totalSeconds;
            m_cb(m_allIntervalCounter);
            m_counter = GameDoor.Instance.StartCoroutine(timerCounter());
        }

        private void StopTimer()
        {
            if (m_counter != null) GameDoor.Instance.StopCoroutine(m_counter);
        }

        IEnumerator timerCounter()
        {
            while (!m_forceStop)
            {
                yield return new WaitForSeconds(1);
                m_allIntervalCounter -= 1;
                m_cb(m_allIntervalCounter);
                if (m_allIntervalCounter <= 0.0f)
                {
                    m_timeupCB(0);
                    yield return null;
                }
            }
        }
    }
}
