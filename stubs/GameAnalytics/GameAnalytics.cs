// Stand-in for the GameAnalytics SDK: each event is recorded (kind + fields as strings) in GameAnalytics.Events and logged.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameAnalyticsSDK
{
    public class GA_Progression
    {
        public enum GAProgressionStatus { GAProgressionStatusStart = 1, GAProgressionStatusComplete, GAProgressionStatusFail }
    }

    public class GA_Resource
    {
        public enum GAResourceFlowType { GAResourceFlowTypeSource = 1, GAResourceFlowTypeSink }
    }

    public static class GameAnalytics
    {
        public static readonly List<string[]> Events = new List<string[]>();

        /// <summary>
        /// Every call is stored and logged with no checks, while the real SDK needs initializing
        /// first and drops events whose fields fail its validation.
        /// </summary>
        static void Record(params object[] fields)
        {
            string[] e = Array.ConvertAll(fields, f => Convert.ToString(f, CultureInfo.InvariantCulture));
            Events.Add(e);
            UnityEngine.Debug.Log("[GameAnalytics] " + string.Join(" | ", e));
        }

        public static void NewDesignEvent(string eventName) { Record("Design", eventName); }
        public static void NewDesignEvent(string eventName, float eventValue) { Record("Design", eventName, eventValue); }

        public static void NewProgressionEvent(GA_Progression.GAProgressionStatus status, string progression01, int score)
        {
            Record("Progression", status, progression01, score);
        }

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            Record("Business", currency, amount, itemType, itemId, cartType);
        }

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            Record("BusinessGooglePlay", currency, amount, itemType, itemId, cartType, receipt, signature);
        }

        public static void NewResourceEvent(GA_Resource.GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Record("Resource", flowType, currency, amount, itemType, itemId);
        }
    }
}
