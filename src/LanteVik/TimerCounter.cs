/*
 * Measures elapsed wall time for a labelled operation. The constructor records TimeHelper's
 * current time, and each Log call writes the milliseconds since then as a warning.
 */
using System;
using UnityEngine;

namespace LanteVik
{
    public struct TimerCounter
    {

        private string logTag;

        private DateTime orginTime;

        private float threshold;

        public TimerCounter(string logTag, float threshold = 0f)
        {
            this.logTag = logTag;
            orginTime = TimeHelper.GetCurrentTime();
            this.threshold = threshold;
        }

        public void Log()
        {
            DateTime now = TimeHelper.GetCurrentTime();
            TimeSpan time = now - orginTime;
            double timeMs = time.TotalMilliseconds;
            Debug.LogWarningFormat("Invoke:{0} 耗时:{1}毫秒", logTag, timeMs);
        }

    }
}
