/*
 * Counts game time towards a target. SetTarget sets it, Start resets the count, Update adds the
 * frame's time, and Completion gives how far the count is, from 0 to 1. A target of 0 means none.
 */
using UnityEngine;

namespace GameBasic
{
    public class TimeCounter
    {
        public float target;
        private float m_Time;

        public float Completion
        {
            get { return target > 0f ? Mathf.Clamp01(m_Time / target) : 1f; }
        }

        public void SetTarget(float target)
        {
            this.target = target;
        }

        public void Start()
        {
            m_Time = 0f;
        }

        public void Update()
        {
            m_Time += Time.deltaTime;
        }

        public bool HasTarget()
        {
            return target > 0f;
        }

        public bool ReachTarget()
        {
            return m_Time >= target;
        }
    }
}
