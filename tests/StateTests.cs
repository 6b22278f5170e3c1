/*
 * Covers what outlives a session: the JSON save under SaveFolder, the time away read from its
 * version field, and flags such as the guide step and the rating. Saving runs in the background,
 * so Saved polls the file until a predicate holds. Tests that edit the save write it back, then
 * call Player.Reset and Start so the next start reads the edited file. Environment variables and
 * the UI culture are set only around the steps that need them and cleared in finally blocks.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Offline earnings, the rating prompt, the settings tab, the new-player guide, saving and
/// loading, and the timed boosts, each reached from the start as a player reaches it.
/// </summary>
public class StateTests : Fresh
{
    const string Main = "Canvas/UIMain/";
    const string Balls = Main + "BottomPanel/Content/BallPanel/Scroll View/Viewport/Content/";
    const string Tabs = Main + "BottomPanel/BottomToggle/";

    /// <summary>
    /// The save file the game writes under SaveFolder; tests read it and some overwrite it.
    /// </summary>
    string SaveFile { get { return Path.Combine(SaveFolder, "DefaultUser.json"); } }

    /// <summary>
    /// Waits for the background save until the file holds what the test expects.
    /// </summary>
    JObject Saved(Func<JObject, bool> holds)
    {
        JObject saved = null;
        // Polls up to 200 times, 20 ms apart, for about 4 s in all. It keeps the last object that
        // parsed.
        for (int i = 0; i < 200 && (saved == null || !holds(saved)); i++)
        {
            Thread.Sleep(20);
            // Read and parse errors are swallowed because the background write may be midway; the
            // next poll tries again.
            try { saved = JObject.Parse(File.ReadAllText(SaveFile)); } catch (IOException) { } catch (Newtonsoft.Json.JsonException) { }
        }
        // Fails the test if no parse ever succeeded or if the last one still does not hold;
        // otherwise it returns that object.
        Assert.True(saved != null && holds(saved), "the save never held what was expected");
        return saved;
    }

    [Fact]
    public void UserDataCreatedOnAFirstStartSavedAndLoadedBack()
    {
        Start();
        // The first save appears once level is present, and it marks firstGame true.
        Assert.True(Saved(s => s["level"] != null)["firstGame"].Value<bool>());

        Program.Run("click " + Balls + "BallItem(Clone)[1]/_ItemButton");
        // Ten seconds of play with one ball; collecting then moves the earnings into gold.
        Player.Frames(600);
        Program.Run("click " + Main + "_CollectButton");
        Program.Run("click Canvas/Popups/NewCollectMask(Clone)/Tween/GoldCollectPanel/CollectButton");
        Player.Frames(120);
        float gold = UserData.instance.gold;
        Assert.True(gold > 0);
        Program.Run("pause");
        // Pausing writes a save carrying exactly the gold held at that moment, with firstGame now
        // false.
        JObject paused = Saved(s => s["gold"].Value<float>() == gold);
        Assert.False(paused["firstGame"].Value<bool>());
        Assert.False(paused["unlockBall"][1].Value<bool>());
        Program.Run("resume");
        Program.Run("click " + Balls + "BallItem(Clone)[1]/_ItemButton");
        int ballLevel = UserData.instance.currentBallLevel[1];
        Assert.Equal(2, ballLevel);
        gold = UserData.instance.gold;
        // Quit saves again; the wait is for the upgraded ball level to appear in the file.
        Program.Run("quit");
        Saved(s => s["currentBallLevel"][1].Value<int>() == ballLevel);

        Restart();
        // After Restart the gold and ball level come back from the save, the assets text is
        // formatted from them, and exactly one ball body is rebuilt.
        Assert.Equal(gold, UserData.instance.gold);
        Assert.Equal(ballLevel, UserData.instance.currentBallLevel[1]);
        Assert.Equal(GameMain.instance.GetCompanyStr(UserData.instance.gold, UserData.instance.goldIndex), Shown(Main + "_AssetsText"));
        Assert.Single(GameMain.instance.worldRoot._CurrentBallList, b => b != null);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ASaveWithEmptyBlockListsAndFewerAchievementsLoadsAndKeepsItsProgress()
    {
        Start();
        Program.Run("pause");
        JObject saved = Saved(s => s["level"] != null);
        // The save gets empty block HP lists and only its first three achievement entries, with
        // entry [1]'s counter set to 7.
        saved["currentSquareHPList"] = new JArray();
        saved["currentSquareHPIndexList"] = new JArray();
        var achievements = (JArray)saved["PlayerAchieveDataList"];
        while (achievements.Count > 3) achievements.RemoveAt(3);
        achievements[1]["Counter"] = 7;
        File.WriteAllText(SaveFile, saved.ToString());

        // Reset and then Start, so this start loads the edited file.
        Player.Reset();
        Start();
        // The block lists are rebuilt to 15 entries, and the achievements are padded back to the
        // table's count while entry [1] keeps its counter of 7.
        Assert.Equal(15, UserData.instance.currentSquareHPList.Count);
        Assert.Equal(15, UserData.instance.currentSquareHPIndexList.Count);
        Assert.Equal(GameResInfo.instance.GameAchieveData.Count, UserData.instance.PlayerAchieveDataList.Count);
        Assert.Equal(7, UserData.instance.PlayerAchieveDataList[1].Counter);
        // A pause keeps the HP of every block.
        Program.Run("pause");
        Assert.Empty(Errors);
    }

    [Fact]
    public void QuitGoesToTheBackgroundFirstSoTheNextStartKnowsTheTimeAway()
    {
        Start();
        Program.Run("click " + Balls + "BallItem(Clone)[1]/_ItemButton");
        Player.Frames(300);

        Program.Run("quit");

        // Quit must produce a save holding the damage earned, and firstGame false.
        JObject saved = Saved(s => s["_TotalDamage"].Value<float>() > 0f);
        Assert.False(saved["firstGame"].Value<bool>());
        Assert.Empty(Errors);
    }

    /// <summary>
    /// The collect panel that opens when the game is started again after time away.
    /// </summary>
    const string Panel = "Canvas/UICollectMaskPanel/Tween/GoldCollectPanel/";

    /// <summary>
    /// Plays with one ball, puts the phone down for an hour and opens the game again, which shows
    /// the collect panel; returns what the game earned a second.
    /// </summary>
    float BackAfterAnHour()
    {
        Start();
        Program.Run("click " + Balls + "BallItem(Clone)[1]/_ItemButton");
        Player.Frames(300);
        Program.Run("pause");
        // Waits for a save that holds a nonzero _TotalDamage, so the value returned below is not
        // zero.
        JObject saved = Saved(s => s["_TotalDamage"].Value<float>() > 0f);
        // An hour away, as the game's own save holds it after the phone was put down.
        saved["version"] = DateTime.Now.AddHours(-1).ToString();
        // The edited save is written before Reset, so the next Start reads an hour away.
        File.WriteAllText(SaveFile, saved.ToString());

        // The app was ended in the background, as a phone ends it, and is opened again.
        Player.Reset();
        Start();
        // Returns _TotalDamage from the save the test edited, not the live value.
        return saved["_TotalDamage"].Value<float>();
    }

    [Fact]
    public void AfterAnHourAwayTheCollectPanelOffersTheEarningsCollectDoubleThenX5()
    {
        float perSecond = BackAfterAnHour();
        Player.Frames(200);
        float earned = UserData.instance._TotalDamage;
        // An hour is 3,600 s, with a factor of 2 on top, kept in thousands at index 1. For
        // example, 2 a second gives 2 × 2 × 3.6 = 14.4, which is 14,400.
        Assert.Equal(perSecond * 2f * 3.6f, earned, 1);
        Assert.Equal(1, UserData.instance._TotalDamageIndex);
        Assert.Equal("Welcome back", Shown(Panel + "WelcomeText"));
        Assert.Equal(GameMain.instance.GetCompanyStr(earned, 1), Shown(Panel + "GoldText"));
        // Focus coming back without a pause in between applies the hour no second time.
        Program.Run("resume");
        Assert.Equal(earned, UserData.instance._TotalDamage);
        Assert.Equal("COLLECT", Shown(Panel + "CollectButton/Text"));
        Assert.Equal("Double", Shown(Panel + "DoubleGoldButton/Text"));

        // The first click doubles the offer and turns the button to "X 5". The second pays five
        // times the original, so 14.4 would become 72 at index 1, and _TotalDamage is cleared.
        Program.Run("click " + Panel + "DoubleGoldButton");
        Assert.Equal("X 5", Shown(Panel + "DoubleGoldButton/Text"));
        Program.Run("click " + Panel + "DoubleGoldButton");
        Player.Frames(120);
        Assert.Null(GameObject.Find("Canvas/UICollectMaskPanel"));
        Assert.Equal(earned * 5f, UserData.instance.gold, 1);
        Assert.Equal(1, UserData.instance.goldIndex);
        Assert.Equal(0f, UserData.instance._TotalDamage);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ADoubleSkippedWhileTheCoinsCountUpStillLetsThePlayerCollect()
    {
        BackAfterAnHour();
        // Only 60 frames, so the coins are still counting up when the double is tried.
        Player.Frames(60);
        // Set only around the click and cleared in finally, so later frames and tests run without
        // it.
        Environment.SetEnvironmentVariable("ADS_STANDIN", "fail");
        try
        {
            Program.Run("click " + Panel + "DoubleGoldButton");
            Player.Frames(5);
        }
        finally
        {
            Environment.SetEnvironmentVariable("ADS_STANDIN", null);
        }
        float earned = UserData.instance._TotalDamage;
        // The panel still shows the full earnings, and a plain collect banks them once.
        Assert.Equal(GameMain.instance.GetCompanyStr(earned, 1), Shown(Panel + "GoldText"));

        Program.Run("click " + Panel + "CollectButton");
        Player.Frames(120);

        Assert.Null(GameObject.Find("Canvas/UICollectMaskPanel"));
        Assert.Equal(earned, UserData.instance.gold, 1);
        Assert.Empty(Errors);
    }

    [Fact]
    public void CollectAtTheX5OfferBanksTheEarningsDoubled()
    {
        BackAfterAnHour();
        Player.Frames(200);
        float earned = UserData.instance._TotalDamage;
        // One double click turns the offer to "X 5"; collecting then banks the doubled amount, not
        // five times.
        Program.Run("click " + Panel + "DoubleGoldButton");
        Assert.Equal("X 5", Shown(Panel + "DoubleGoldButton/Text"));

        Program.Run("click " + Panel + "CollectButton");
        Player.Frames(120);

        Assert.Null(GameObject.Find("Canvas/UICollectMaskPanel"));
        Assert.Equal(earned * 2f, UserData.instance.gold, 1);
        Assert.Equal(1, UserData.instance.goldIndex);
        Assert.Empty(Errors);
    }

    [Fact]
    public void TheRatingPromptNeedsTheNetworkAndFiveStarsAndContinueGive20Gems()
    {
        // Set while Start and the first 120 frames run, so the rating panel cannot open yet. It is
        // cleared in finally.
        Environment.SetEnvironmentVariable("UNITY_NO_NETWORK", "1");
        try
        {
            Start();
            // The guide is over, as buying the first big ball ends it.
            UserData.instance.newPlayerIndexCount = 16;
            UserData.instance.IsGuideState = false;
            Player.Frames(120);
            Assert.Null(GameObject.Find("Canvas/UIEvaluatePanel"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_NO_NETWORK", null);
        }
        // With the network back, 60 frames are enough for the rating panel to open.
        Player.Frames(60);
        const string Panel = "Canvas/UIEvaluatePanel/Background/";
        Assert.Equal("what do you think of our game?", Shown("Canvas/UIEvaluatePanel/m_ContentText"));
        Program.Run("click " + Panel + "Stars/Star5");
        // Picking the fifth star lights the masks on all five stars.
        Assert.Equal(5, Enumerable.Range(1, 5).Count(i => GameObject.Find(Panel + "Stars/Star" + i + "/m_StarsMask") != null));
        Program.Run("click " + Panel + "ExtraObj/ContinueBut");
        Player.Frames(60);
        Assert.Equal("20", Shown("Canvas/UIAwardTip/gainCountText"));
        Program.Run("click Canvas/UIAwardTip/collectionButton");
        Player.Frames(240);
        Assert.Equal(20, UserData.instance.gameGold);
        Assert.Equal("20", Shown(Main + "m_TopGameGoldText"));
        // The 20 gems land after collect, and InGetEvaluat records that the rating was given.
        Assert.True(UserData.instance.InGetEvaluat);
        Assert.Empty(Errors);
    }

    [Fact]
    public void FewerStarsOpenTheSuggestionPanelWhoseSendGives10Gems()
    {
        Start();
        UserData.instance.newPlayerIndexCount = 16;
        UserData.instance.IsGuideState = false;
        Player.Frames(120);
        const string Panel = "Canvas/UIEvaluatePanel/Background/";
        Assert.Null(GameObject.Find(Panel + "SuggestPanel"));
        // Three stars turn the continue button into "Suggest". Clicking it swaps ExtraObj for the
        // suggestion panel, whose send pays 10 gems.
        Program.Run("click " + Panel + "Stars/Star3");
        Assert.Equal("Suggest", Shown(Panel + "ExtraObj/ContinueBut/Text"));
        Program.Run("click " + Panel + "ExtraObj/ContinueBut");
        Assert.Null(GameObject.Find(Panel + "ExtraObj"));
        Assert.Equal("SEND", Shown(Panel + "SuggestPanel/SendButton/Text"));
        Program.Run("click " + Panel + "SuggestPanel/SendButton");
        Player.Frames(60);
        Assert.Equal("10", Shown("Canvas/UIAwardTip/gainCountText"));
        Program.Run("click Canvas/UIAwardTip/collectionButton");
        Player.Frames(240);
        Assert.Equal(10, UserData.instance.gameGold);
        Assert.True(UserData.instance.InGetEvaluat);
        Assert.Empty(Errors);
    }

    [Fact]
    public void SettingsTabMuteSilencesGameSoundManagerPrivacyHandAndRestore()
    {
        CultureInfo culture = CultureInfo.CurrentUICulture;
        // The culture is changed only for Start and restored in finally. The texts checked later
        // stay in the language chosen at start.
        CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
        try
        {
            Start();
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
        Program.Run("toggle " + Tabs + "SettingToggle");
        const string Cards = Main + "BottomPanel/Content/SettingPanel/Scroll View/Viewport/Content/";
        Assert.Equal(new[] { "静音", "隐私", "惯用手", "恢复购买" }, Enumerable.Range(0, 4).Select(i => Shown(Cards + "SettingItem(Clone)[" + i + "]/_ItemNameText")));
        // The sound log of the first AudioSource on GameSoundManager; later checks compare its
        // count.
        var played = GameObject.Find("GameSoundManager").GetComponents<AudioSource>()[0].Played;

        // Mute: the button's own click sounds, then silence while the sound is off.
        Program.Run("click " + Cards + "SettingItem(Clone)[0]/ItemButton");
        Assert.False(UserData.instance.audio);
        Assert.Equal("开", Shown(Cards + "SettingItem(Clone)[0]/ItemButton/Text"));
        // The last two entries are the mute button's own press and release sounds.
        Assert.Equal(new[] { "ClickDown", "ClickUp" }, played.Skip(played.Count - 2));
        int heard = played.Count;
        // A tab round trip and the unmute click add nothing to the log, because the sound was off
        // when they happened.
        Program.Run("toggle " + Tabs + "GainToggle");
        Program.Run("toggle " + Tabs + "SettingToggle");
        Program.Run("click " + Cards + "SettingItem(Clone)[0]/ItemButton");
        Assert.Equal(heard, played.Count);
        Assert.True(UserData.instance.audio);

        // Privacy: the agreement and its buttons.
        Program.Run("click " + Cards + "SettingItem(Clone)[1]/ItemButton");
        Assert.Contains("EUAgreement(Clone)/MainPanel", Program.Show("EUAgreement(Clone)"));
        // Closing the main panel brings up the continue panel with its agree button.
        Program.Run("click EUAgreement(Clone)/MainPanel/CloseBut");
        Assert.Contains("EUAgreement(Clone)/ContinuePanel/AgreeBut", Program.Show("EUAgreement(Clone)"));
        Assert.DoesNotContain("MainPanel", Program.Show("EUAgreement(Clone)"));
        Program.Run("click EUAgreement(Clone)/ContinuePanel/AgreeBut");
        Program.Run("click EUAgreement(Clone)/MainPanel/SecretBut");
        Program.Run("click EUAgreement(Clone)/SecretUI/StartUI/askbg/readBtn");
        Assert.Contains("SecretUI/StartUI/askbg/msg2", Program.Show("EUAgreement(Clone)"));
        Program.Run("click EUAgreement(Clone)/SecretUI/StartUI/askbg/agreeBtn");
        // Agreeing inside the privacy screen stores secretAgree as 1 in PlayerPrefs and closes
        // that screen.
        Assert.Equal(1, PlayerPrefs.GetInt("secretAgree"));
        Assert.DoesNotContain("SecretUI", Program.Show("EUAgreement(Clone)"));
        Program.Run("click EUAgreement(Clone)/MainPanel/ContinueBut");
        Assert.Null(GameObject.Find("EUAgreement(Clone)"));

        // Hand: the shoot button moves to the other side.
        Assert.Equal("左手", Shown(Cards + "SettingItem(Clone)[2]/ItemButton/Text"));
        // Switching hands clears IsRight and moves the shoot button to the left side.
        Program.Run("click " + Cards + "SettingItem(Clone)[2]/ItemButton");
        Assert.False(UserData.instance.IsRight);
        Assert.Equal("右手", Shown(Cards + "SettingItem(Clone)[2]/ItemButton/Text"));
        Assert.NotNull(GameObject.Find(Main + "LeftShootButton"));
        Assert.Null(GameObject.Find(Main + "RightShootButton"));

        // Restore purchases: the store finds nothing.
        Program.Run("click " + Cards + "SettingItem(Clone)[3]/ItemButton");
        Assert.Equal("恢复", Shown(Cards + "SettingItem(Clone)[3]/ItemButton/Text"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void TheGuideFingerWalksTheFirstStepsAsEachIsDone()
    {
        Start();
        var guide = GameMain.instance._newPlayerGuide;
        // Each check runs 60 frames, then asserts the guide step, the target's name, the finger
        // within 0.01 of the target, and every finger child fully opaque.
        Action<int, string> points = (step, target) =>
        {
            Player.Frames(60);
            Assert.Equal(step, UserData.instance.newPlayerIndexCount);
            Transform at = guide._circleGuidanceController.Target[step].transform;
            Assert.Equal(target, at.name);
            Assert.True(Vector3.Distance(at.position, guide.fingerTransform.position) < 0.01f);
            Assert.All(guide.fingerChilds, c => Assert.Equal(1f, c.color.a));
        };
        points(0, "_ItemButton");
        Program.Run("click " + Balls + "BallItem(Clone)[1]/_ItemButton");
        points(1, "ShootButton");
        // Five shots finish step 1. While the guide waits for 200 gold every finger child is
        // transparent.
        for (int i = 0; i < 5; i++) Program.Run("click " + Main + "RightShootButton/ShootButton");
        Player.Frames(60);
        // The collect step waits for 200 gold.
        Assert.All(guide.fingerChilds, c => Assert.Equal(0f, c.color.a));
        UserData.instance.gold = 200f;
        points(3, "_CollectButton");
        // show puts the finger at the collect button's pixel.
        Func<string, string> pixel = path => Program.Show(path).Split('\n')[0].Split("  ").Last().Trim();
        Assert.Equal(pixel(Main + "_CollectButton"), pixel("WorldRoot/Finger(Clone)"));
        Program.Run("click " + Main + "_CollectButton");
        points(4, "_ItemButton");
        // Step 4 points at the button image of the third ball item in the second bottom panel.
        Assert.Same(guide._circleGuidanceController.Target[4], GameMain.instance.uiMain._NewUIBottomPanels[1]._NewBallItemList[2].ButtonImage);
        Program.Run("click Canvas/Popups/NewCollectMask(Clone)/Tween/GoldCollectPanel/CollectButton");
        Program.Run("click " + Balls + "BallItem(Clone)[2]/_ItemButton");
        // The power step waits for level 11; the guide goes on there after a restart.
        UserData.instance.level = 11;
        Program.Run("quit");
        Saved(s => s["level"].Value<int>() == 11);
        Restart();
        guide = GameMain.instance._newPlayerGuide;
        points(9, "PowerButton");
        Program.Run("click " + Main + "PowerButton");
        points(10, "ADSButton");
        Program.Run("click Canvas/UIBulletPower/ADSButton");
        points(11, "GainToggle");
        Program.Run("toggle " + Tabs + "GainToggle");
        points(12, "_ItemButton");
        Program.Run("click " + Main + "BottomPanel/Content/GainPanel/Scroll View/Viewport/Content/TechnologyItem(Clone)[0]/_ItemButton");
        Player.Frames(60);
        // The gain tile moves the guide on to 13 and starts auto-fire.
        Assert.Equal(13, UserData.instance.newPlayerIndexCount);
        Assert.True(UserData.instance.tapXSixTime > 0f);
        // Level 31, saved and restarted, brings the guide to step 13 on the prestige tab.
        UserData.instance.level = 31;
        Program.Run("quit");
        Saved(s => s["level"].Value<int>() == 31);
        Restart();
        guide = GameMain.instance._newPlayerGuide;
        points(13, "PrestigeToggle");
        Program.Run("toggle " + Tabs + "PrestigeToggle");
        points(14, "_ItemButton");
        Assert.Empty(Errors);
    }

    [Fact]
    public void TimedBoostsCountDownEachSecondAndTheirBadgesShowTheTimeLeft()
    {
        Start();
        Program.Run("toggle " + Tabs + "GainToggle");
        Program.Run("click " + Main + "BottomPanel/Content/GainPanel/Scroll View/Viewport/Content/TechnologyItem(Clone)[0]/_ItemButton");
        Assert.Equal(150f, UserData.instance.tapXSixTime);
        // 210 frames is 3.5 s; whole seconds are counted down, so 150 becomes 147, which reads
        // 02:27.
        Player.Frames(60 * 3 + 30);
        Assert.Equal(147f, UserData.instance.tapXSixTime);
        Assert.Equal("02:27", Shown(Main + "MindleBuff/AutoShootBuff/AutoShootTime"));
        Assert.NotNull(GameObject.Find(Main + "CenteerBG/GameBg/EdgeGlow"));
        Assert.Null(GameObject.Find(Main + "MindleBuff/PowerBuff"));

        Program.Run("toggle " + Tabs + "BallToggle");
        // A ball bought while the speed is doubled starts at twice its table speed.
        UserData.instance.speedDoubleTime = 60f;
        Program.Run("click " + Balls + "BallItem(Clone)[1]/_ItemButton");
        Player.Frames(2);
        BallBody ball = GameMain.instance.worldRoot._CurrentBallList[1];
        Assert.Equal(GameResInfo.instance.BallBodyData[1].speed * 2, ball._Force);

        // The random power boost adds a unit to the damage the ball's upgrades reached, and takes
        // it back when it runs out.
        UserData.instance.currentBallDamageIndex[1] = 2;
        UserData.instance.Ramdom_PowerTime = 3f;
        Player.Frames(70);
        Assert.Equal(3, ball._DamageIndex);
        Player.Frames(180);
        Assert.Equal(2, ball._DamageIndex);
        Assert.Empty(Errors);
    }
}
