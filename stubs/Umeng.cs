// Stands in for the Umeng analytics SDK (Umeng.Analytics, Umeng.GA): each call is printed.
using System;

namespace Umeng
{
    public static class Analytics
    {
        /// <summary>
        /// The key and channel are only printed; no session is started.
        /// </summary>
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Console.WriteLine("Umeng StartWithAppKeyAndChannelId " + appKey + " " + channelId);
        }
    }

    public static class GA
    {
        public static void StartLevel(string level)
        {
            Console.WriteLine("Umeng StartLevel " + level);
        }

        public static void FinishLevel(string level)
        {
            Console.WriteLine("Umeng FinishLevel " + level);
        }

        public static void SetUserLevel(int level)
        {
            Console.WriteLine("Umeng SetUserLevel " + level);
        }
    }
}
