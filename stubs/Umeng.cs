/*
 * Stand-in for the Umeng analytics SDK (Umeng.GA; not its code), with only what the game calls.
 * Nothing is sent anywhere: each call is recorded in Events as its name and value joined with
 * ':', e.g. "StartLevel:Level_0_3", "SetUserLevel:1003".
 */
using System.Collections.Generic;

namespace Umeng
{
    public static class GA
    {
        /// <summary>The calls received, oldest first.</summary>
        public static readonly List<string> Events = new List<string>();

        public static void StartLevel(string level) { Events.Add("StartLevel:" + level); }
        public static void FinishLevel(string level) { Events.Add("FinishLevel:" + level); }
        public static void SetUserLevel(int level) { Events.Add("SetUserLevel:" + level); }
    }
}
