/*
 * Runs an action on game time. It starts counting when it is made: the action runs once delay
 * seconds have passed and then every interval seconds (an interval of 0 runs it only once). The
 * owner drives it by calling Update each frame. Start restarts the wait from delay. An optional
 * condition must hold for the action to run, and an optional stop condition ends the repeats.
 */
using System;
using UnityEngine;

namespace GameBasic
{
    public class TimedAction
    {
        public float delay;
        public float interval;
        private Action m_Action;
        private Func<bool> m_Condition;
        private Func<bool> m_StopCondition;
        private float m_Elapsed;
        private float m_Wait;
        private bool m_Running;

        public TimedAction(Action action, float delay, float interval = 0f, Func<bool> condition = null, Func<bool> stopCondition = null)
        {
            m_Action = action;
            this.delay = delay;
            this.interval = interval;
            m_Condition = condition;
            m_StopCondition = stopCondition;
            Start();
        }

        public void Start()
        {
            m_Elapsed = 0f;
            m_Wait = delay;
            m_Running = true;
        }

        public void Update()
        {
            if (!m_Running)
            {
                return;
            }
            m_Elapsed += Time.deltaTime;
            if (m_Elapsed < m_Wait)
            {
                return;
            }
            if (m_StopCondition != null && m_StopCondition())
            {
                m_Running = false;
                return;
            }
            // The next wait is set before the action runs, so an action that calls Start restarts
            // the count from delay.
            m_Elapsed -= m_Wait;
            m_Wait = interval;
            m_Running = interval > 0f;
            if (m_Condition == null || m_Condition())
            {
                m_Action();
            }
        }
    }
}
