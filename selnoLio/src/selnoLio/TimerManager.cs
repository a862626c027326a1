/*
 * Keeps a static list of timers, each with a sequential id, an interval, a callback and a counter.
 * AddTimer appends a timer and returns its id, which is the handle DelTimer takes to remove it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace selnoLio
{
	class TimerManager				//定时器管理
	{
        private static uint s_id = 0;
        static private List<Timer> s_timer = new List<Timer>();			//定时器集合


        //定时
        public class Timer
        {
            public uint m_id;
            public int m_interval;
            public TimerCallback m_callback;
            public int m_counter;
        }

		/// <summary>
		/// 添加定时器
		/// </summary>
        public static uint AddTimer(int interval, TimerCallback cb)		//添加一个定时器
        {
            // Ids start at 0 and grow by one per call, so they stay unique until the uint counter
            // wraps.
            uint id = s_id++;
            Timer timer = null;
            timer = new Timer();
            timer.m_id = id;
            timer.m_interval = interval;
            timer.m_callback = cb;
            timer.m_counter = 0;
            s_timer.Add(timer);
            return id;
        }

        public static void DelTimer(int id)
        {
            foreach (Timer t in s_timer)
            {
                if (t.m_id == id)
                {
                    // The break right after Remove is required, because continuing a foreach over
                    // a list that has just changed would throw.
                    s_timer.Remove(t);
                    break;
                }
            }
        }

        public static void Update()
        {
            float deltaTime = Time.deltaTime;
            foreach (Timer t in s_timer)
            {
            }
        }
	}
}
