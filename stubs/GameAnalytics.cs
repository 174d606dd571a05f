// Stands in for the GameAnalytics SDK (GameAnalyticsSDK, GameAnalyticsSDK.Wrapper): every call is
// printed as one event line. Progression events go through the project's own GA_Progression.
using System;
using System.Collections.Generic;
using GameAnalyticsSDK.Events;

namespace GameAnalyticsSDK
{
    /// <summary>
    /// The SDK's own enum also has Undefined, numbered 0, and Fail, so Start is 1 there but 0 here.
    /// </summary>
    public enum GAProgressionStatus
    {
        Start,
        Complete
    }

    /// <summary>
    /// The SDK's own enum starts with Undefined at 0 and also has Sink, so Source is 1 there but 0
    /// here.
    /// </summary>
    public enum GAResourceFlowType
    {
        Source
    }

    public static class GameAnalytics
    {
        public static void Initialize()
        {
            Console.WriteLine("GameAnalytics initialize");
        }

        public static void NewDesignEvent(string eventName)
        {
            Console.WriteLine("GameAnalytics design " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Console.WriteLine("GameAnalytics design " + eventName + " " + eventValue);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
        {
            GA_Progression.NewEvent(progressionStatus, progression01, progression02, null);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
        {
            GA_Progression.NewEvent(progressionStatus, progression01, progression02, score, null);
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Console.WriteLine("GameAnalytics resource " + flowType + " " + currency + " " + amount + " " + itemType + " " + itemId);
        }

        public static void SetCustomDimension01(string customDimension)
        {
            Console.WriteLine("GameAnalytics dimension01 " + customDimension);
        }
    }
}

namespace GameAnalyticsSDK.Wrapper
{
    public static class GA_Wrapper
    {
        public static void AddProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, IDictionary<string, object> fields)
        {
            Console.WriteLine("GameAnalytics progression " + progressionStatus + Levels(progression01, progression02, progression03));
        }

        public static void AddProgressionEventWithScore(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score, IDictionary<string, object> fields)
        {
            Console.WriteLine("GameAnalytics progression " + progressionStatus + Levels(progression01, progression02, progression03) + " score " + score);
        }

        private static string Levels(string progression01, string progression02, string progression03)
        {
            string levels = "";
            foreach (string level in new[] { progression01, progression02, progression03 })
            {
                if (level != null)
                {
                    levels += " " + level;
                }
            }
            return levels;
        }
    }
}
