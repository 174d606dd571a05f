/*
 * Time for LogicScheduler and TimerCounter: the wall clock, and seconds turned into GameMain's
 * logic frames (one a frame, at the game's 60 frames a second).
 */
using System;

namespace LanteVik
{
    public static class TimeHelper
    {
        public const int LOGIC_FRAME_RATE = 60;

        public static DateTime GetCurrentTime()
        {
            return DateTime.Now;
        }

        public static int TotalCaculateLogicFrameCount(float seconds)
        {
            return (int)Math.Ceiling(seconds * LOGIC_FRAME_RATE);
        }
    }
}
