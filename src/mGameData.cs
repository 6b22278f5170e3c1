/*
 * Holds process-wide static state shared across the game: animation flags, ad, rating and award
 * counters, and buriedJsonData, whose entries keyed like guide_01 are passed to
 * SDKSupervisorDemo.GADesignEvent.
 */
using System.Collections.Generic;
using UnityEngine;

public class mGameData
{
    public static float PlayerAnimationTime = 0.2f;
    public static bool PlayingAnimation = false;
    public static bool isInShopPanel = false;
    public static string currentAdsState = "NoAD";
    public static int currentEvaluateStarCount = 0;
    public static int awardCount = 0;
    public static float TecLevel = 0;
    public static string ShipLevel;
    public static int RandomMultiple = 0;
    public static Dictionary<string, List<string>> buriedJsonData = new Dictionary<string, List<string>>();
}
