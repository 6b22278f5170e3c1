/*
 * Stand-in for the ad and analytics SDK wrapper (SDKSupervisorDemo, ADType, ADS2_FlyAniName; not
 * its code), with only what the game calls. It compiles into the game assembly, as it sets
 * mGameData. A banner, an interstitial and a rewarded video are always loaded, and ShowADS runs
 * its success callback on the next frame, as when the ad has been watched. The environment
 * variable ADS_STANDIN changes that (the callback also comes on the next frame):
 *   ADS_STANDIN=noad  no ad loads: HasVideoADS and HasScreenADS are false, RequireBanner loads no
 *                     banner, and ShowADS runs its no-ad callback (the third).
 *   ADS_STANDIN=fail  the ads load but each one fails as it plays: ShowADS runs its skip/failure
 *                     callback (the second).
 * Nothing is shown or sent anywhere: the ads shown and the levels logged are recorded in Events,
 * and design events go to the GameAnalytics stand-in.
 */
using System;
using System.Collections.Generic;
using GameAnalyticsSDK;

/// <summary>The kinds of ad that ShowADS plays: 1 an interstitial, 2 a rewarded video.</summary>
public static class ADType
{
    public const int AwardAppear = 1;
    public const int AwardDouble = 2;
}

/// <summary>The reward animations named to ShowADS; for gold the number is the multiple.</summary>
public static class ADS2_FlyAniName
{
    public const int TwoGlod = 2;
}

public class SDKSupervisorDemo
{
    public static SDKSupervisorDemo _ins = new SDKSupervisorDemo();

    /// <summary>Set by the game while a purchase or the review page takes the player out of the
    /// app, so that coming back is not taken as time away. No ad here leaves the app.</summary>
    public bool ADSPlaying;

    /// <summary>Raised when an ad has loaded: here the banner, on RequireBanner.</summary>
    public event Action OnAdsChange;

    /// <summary>Raised when the video's readiness changes; here it never does.</summary>
    public event Action OnButtonChange;

    /// <summary>What was shown and logged, oldest first: "banner", "interstitial:watched",
    /// "video:skipped", "video:noad", "level:5".</summary>
    public readonly List<string> Events = new List<string>();

    static string Setting { get { return Environment.GetEnvironmentVariable("ADS_STANDIN"); } }

    public bool HasVideoADS { get { return Setting != "noad"; } }

    public bool HasScreenADS { get { return Setting != "noad"; } }

    /// <summary>Loads the banner, which raises OnAdsChange.</summary>
    public void RequireBanner()
    {
        if (Setting != "noad" && OnAdsChange != null)
        {
            OnAdsChange();
        }
    }

    /// <summary>The interstitial is always loaded, so there is nothing to request.</summary>
    public void RequireInterials()
    {
    }

    /// <summary>The device clock is the only clock here, so there is nothing to compare it with.</summary>
    public void CompareBeiJingTime()
    {
    }

    /// <summary>Shows the banner.</summary>
    public void ShowADS()
    {
        Events.Add("banner");
    }

    /// <summary>
    /// Plays an ad of the given ADType; it answers on the next frame. Watched, it leaves
    /// flyAniName in mGameData.currentAdsState (the multiple of a gold reward, read by
    /// NewCollectMask) and runs onSuccess; failed or skipped it runs onSkip; with no ad loaded it
    /// runs onNoAd.
    /// </summary>
    public void ShowADS(int adType, int flyAniName, Action onSuccess, Action onSkip, Action onNoAd)
    {
        string kind = adType == ADType.AwardAppear ? "interstitial" : "video";
        if (Setting == "noad")
        {
            Events.Add(kind + ":noad");
            UnityEngine.Player.NextFrame(onNoAd);
            return;
        }
        if (Setting == "fail")
        {
            Events.Add(kind + ":skipped");
            UnityEngine.Player.NextFrame(onSkip);
            return;
        }
        Events.Add(kind + ":watched");
        UnityEngine.Player.NextFrame(() =>
        {
            mGameData.currentAdsState = flyAniName.ToString();
            onSuccess();
        });
    }

    /// <summary>Seconds to wait before a video is offered; none here.</summary>
    public float adDelayTime()
    {
        return 0f;
    }

    /// <summary>Logs the level reached.</summary>
    public void logEvent(int level)
    {
        Events.Add("level:" + level);
    }

    /// <summary>The store's review page can always be opened.</summary>
    public bool IsShowReview()
    {
        return true;
    }

    /// <summary>No store here, so no page.</summary>
    public string GetReviewUrl()
    {
        return string.Empty;
    }

    /// <summary>Sends an analytics key's event (mGameData.buriedJsonData) as a design event, its
    /// parts joined with ':'.</summary>
    public static void GADesignEvent(List<string> parts)
    {
        GameAnalytics.NewDesignEvent(string.Join(":", parts));
    }
}
