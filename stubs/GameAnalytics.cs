/*
 * Stand-in for the GameAnalytics SDK (GameAnalyticsSDK; not its code), with only what the game
 * calls. Nothing is sent anywhere: each event is recorded in Events as its kind and its values
 * joined with ':', e.g. "design:Guide:Step01", "resource:Source:Diamond:10:Consumable:Diamond10",
 * "progression:Start:Level_3:Prestige_0".
 */
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType { Source }
    public enum GAProgressionStatus { Start, Complete }

    public static class GameAnalytics
    {
        /// <summary>The events sent, oldest first.</summary>
        public static readonly List<string> Events = new List<string>();

        public static void NewDesignEvent(string eventName)
        {
            Events.Add("design:" + eventName);
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Events.Add(string.Join(":", "resource", flowType, currency, amount, itemType, itemId));
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
        {
            Events.Add(string.Join(":", "progression", progressionStatus, progression01, progression02));
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
        {
            Events.Add(string.Join(":", "progression", progressionStatus, progression01, progression02, score));
        }
    }
}
