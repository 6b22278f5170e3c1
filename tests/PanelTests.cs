/*
 * Drives the gain tab, the shop, the bullet power panel and the achievement list through
 * Program.Run commands such as click, toggle, frames, pause and resume, then checks UserData
 * fields and the text the screen shows. Each test begins from Start. Some tests set UserData
 * fields or the saved time and then Restart, to reach a state faster than play would. Video use is
 * measured as growth in "video:watched" events, so each check compares against a count taken
 * before the action. The countdowns read as 60 frames a second.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PanelTests : Fresh
{
    /// <summary>
    /// Index [1] is the second BallItem row; clicking its button buys a ball, so there is damage
    /// for the earnings checks.
    /// </summary>
    const string FirstBall = "Canvas/UIMain/BottomPanel/Content/BallPanel/Scroll View/Viewport/Content/BallItem(Clone)[1]/_ItemButton";
    const string Gain = "Canvas/UIMain/BottomPanel/Content/GainPanel/Scroll View/Viewport/Content/TechnologyItem(Clone)";
    const string Shop = "Canvas/UIShopPanel/ShopBG/Scroll View/Viewport/Content/ShopItem(Clone)";
    const string Power = "Canvas/UIBulletPower/";
    const string Rows = "Canvas/UIAchievement/Tween/Achievement/Scroll View/Viewport/Content/AchieveEle(Clone)";

    /// <summary>
    /// Shorthand for the UserData singleton. It is read fresh on every use, so it still works after
    /// a Restart.
    /// </summary>
    static UserData User { get { return UserData.instance; } }

    /// <summary>
    /// Counts every "video:watched" event recorded so far. Tests take a baseline first and then
    /// assert on the difference.
    /// </summary>
    static int Videos { get { return SDKSupervisorDemo._ins.Events.Count(e => e == "video:watched"); } }

    /// <summary>
    /// True only when Shown returns exactly "[button]", which is how the screen listing marks a
    /// clickable button. A disabled button or a countdown text gives false.
    /// </summary>
    static bool Enabled(string path)
    {
        return Shown(path) == "[button]";
    }

    [Fact]
    public void GainTilesGiveAutoFireFreeGemsAPermanentMultipleAndADayOfEarnings()
    {
        Start();
        Program.Run("click " + FirstBall);
        Program.Run("toggle Canvas/UIMain/BottomPanel/BottomToggle/GainToggle");

        // At its guide step auto-fire is free; after that each use takes a video and the next tier.
        User.newPlayerIndexCount = 12;
        // Baseline taken before the first auto-fire use, so the first click can be shown to cost
        // no video.
        int videos = Videos;
        Program.Run("click " + Gain + "[0]/_ItemButton");
        Assert.Equal(150f, User.tapXSixTime);
        Assert.Equal(videos, Videos);
        // The second use costs a video and adds 200 s to the 150 s already running. Two frames
        // later the value is 348 to 350, and the badge reads 05:49 or close to it.
        Program.Run("click " + Gain + "[0]/_ItemButton");
        Program.Run("frames 2");
        Assert.Equal(videos + 1, Videos);
        Assert.InRange(User.tapXSixTime, 348f, 350f);
        // The button now offers the next tier, 250 s.
        Assert.Equal("250 Sec", Shown(Gain + "[0]/_ItemButText"));
        Assert.StartsWith("05:", Shown("Canvas/UIMain/MindleBuff/AutoShootBuff/AutoShootTime"));

        // Four free claims of 10 gems, each for a video, then a 12-hour wait.
        User.gameGold = 140;
        // Starting from 140 gems, four claims of 10 should reach 180. Each claim is followed by 70
        // frames so its video ends before the next click.
        for (int i = 0; i < 4; i++)
        {
            Program.Run("click " + Gain + "[1]/_ItemButton");
            Program.Run("frames 70");
        }
        Assert.Equal(180, User.gameGold);
        // Five videos in all: one for the second auto-fire use and one for each of the four gem
        // claims.
        Assert.Equal(videos + 5, Videos);
        Assert.False(Enabled(Gain + "[1]/_ItemButton"));
        Assert.StartsWith("11:59:", Shown(Gain + "[1]/_ItemButText"));

        // Tile [2] costs 100 gems (180 becomes 80) and raises the permanent multiple to 2.
        Program.Run("click " + Gain + "[2]/_ItemButton");
        Assert.Equal(80, User.gameGold);
        Assert.Equal(2, User.currentMultiple);
        // Tile [3] costs the remaining 80 gems and then stays disabled; the 120 frames let the
        // payout land.
        Program.Run("click " + Gain + "[3]/_ItemButton");
        Program.Run("frames 120");
        Assert.Equal(0, User.gameGold);
        Assert.False(Enabled(Gain + "[3]/_ItemButton"));
        // One ball of damage 1 earns 2 a second: 172,800 in 24 hours.
        Assert.Equal(172.8f, User.gold, 3);
        Assert.Equal(1, User.goldIndex);
        Assert.Equal("173K", Shown("Canvas/UIMain/_AssetsText"));
        Assert.Equal("X2", Shown("Canvas/UIMain/m_ATKBuffText"));
        Assert.Empty(Errors);
    }

    /// <summary>
    /// The four gem claims are used up, then the test returns to the game with the wait already
    /// over.
    /// </summary>
    [Fact]
    public void FreeGemsAreBackWhenThePlayerReturnsTwelveHoursLater()
    {
        Start();
        Program.Run("toggle Canvas/UIMain/BottomPanel/BottomToggle/GainToggle");
        for (int i = 0; i < 4; i++)
        {
            Program.Run("click " + Gain + "[1]/_ItemButton");
            Program.Run("frames 70");
        }
        Assert.False(Enabled(Gain + "[1]/_ItemButton"));

        // The saved time is moved back 12 hours between pause and resume, so the resume sees the
        // whole wait as passed. The 70 frames let the tile refresh.
        Program.Run("pause");
        User.version = DateTime.Now.AddHours(-12).ToString();
        Program.Run("resume");
        Program.Run("frames 70");

        Assert.Equal(4, User.currentfreeCount);
        Assert.Equal("4/4", Shown(Gain + "[1]/_ItemButText"));
        Assert.True(Enabled(Gain + "[1]/_ItemButton"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void ShopGemPacksGoUnpaidToTheStoreWhileVideoAndGemRowsPay()
    {
        Start();
        Program.Run("click " + FirstBall);
        Program.Run("click Canvas/UIMain/purchaseButton");
        // Row [1] is the 60-gem pack. It is clicked with no gems held and must grant nothing and
        // start no video.
        Assert.Equal("60 Gems", Shown(Shop + "[1]/_itemName"));

        // The store stand-in answers unpaid: nothing is granted.
        Program.Run("click " + Shop + "[1]/buyButton");
        Program.Run("frames 70");
        Assert.Equal(0, User.gameGold);
        Assert.False(SDKSupervisorDemo._ins.ADSPlaying);

        // Free gems: 10 for each video, five a day.
        for (int i = 0; i < 5; i++)
        {
            // Each click opens the award tip showing 10. Collecting and waiting 120 frames lands
            // the gems before the next claim: 5 × 10 = 50, and the row reads "0/5".
            Program.Run("click " + Shop + "[0]/buyButton");
            Assert.Equal("10", Shown("Canvas/UIAwardTip/gainCountText"));
            Program.Run("click Canvas/UIAwardTip/collectionButton");
            Program.Run("frames 120");
        }
        Assert.Equal(50, User.gameGold);
        Assert.Equal("0/5", Shown(Shop + "[0]/_buttonPrice"));
        Assert.False(Enabled(Shop + "[0]/buyButton"));

        // A 4-hour time warp for a video: one ball of damage 1 earns 2 a second.
        Program.Run("click " + Shop + "[5]/buyButton");
        Program.Run("click Canvas/UIAwardTip/collectionButton");
        Program.Run("frames 120");
        Assert.Equal("4/5", Shown(Shop + "[5]/_buttonPrice"));
        // Four hours is 14,400 s at 2 a second, or 28,800. That is stored as 28.8 at goldIndex 1.
        Assert.Equal(28.8f, User.gold, 3);

        // The 24-hour warp costs 80 gems and the 7-day one 450.
        User.gameGold = 130;
        Program.Run("click Canvas/UIShopPanel/closeButton");
        Program.Run("click Canvas/UIMain/purchaseButton");
        Assert.False(Enabled(Shop + "[7]/buyButton"));
        Program.Run("click " + Shop + "[6]/buyButton");
        Program.Run("click Canvas/UIAwardTip/collectionButton");
        Program.Run("frames 120");
        // 130 − 80 leaves 50 gems. The 24-hour warp adds 172.8 to 28.8, giving 201.6 at goldIndex
        // 1.
        Assert.Equal(50, User.gameGold);
        Assert.Equal(201.6f, User.gold, 3);
        Assert.Equal("50", Shown("Canvas/UIMain/m_TopGameGoldText"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void TheDailyVideoLimitLeavesTheGemPacksOnSale()
    {
        Start();
        // Both daily video counters are set to their limit of 5 before Restart, so the shop opens
        // with the video rows used up while the gem packs [1] and [4] stay buyable.
        User.firstVedioCount = 5;
        User.secondVedioCount = 5;
        Restart();
        Program.Run("click Canvas/UIMain/purchaseButton");

        Assert.Equal("0/5", Shown(Shop + "[0]/_buttonPrice"));
        Assert.False(Enabled(Shop + "[0]/buyButton"));
        Assert.False(Enabled(Shop + "[5]/buyButton"));
        Assert.True(Enabled(Shop + "[1]/buyButton"));
        Assert.True(Enabled(Shop + "[4]/buyButton"));
        Assert.Empty(Errors);
    }

    /// <summary>
    /// From a new game at level 11 (where the power button shows), buys a bullet power boost with
    /// gems from its panel.
    /// </summary>
    void BuyPowerWithGems(int gems)
    {
        Start();
        Program.Run("click Canvas/UIMain/m_AddLevelButton");
        Restart();
        User.gameGold = gems;
        // After the Restart at the new level the power button is on the main screen. The 40 frames
        // let its panel open before the gem button is clicked.
        Program.Run("click Canvas/UIMain/PowerButton");
        Program.Run("frames 40");
        Program.Run("click " + Power + "DiamondButton");
    }

    [Fact]
    public void BulletPowerBoostsDamageForGemsOrAVideoAndCountsDown()
    {
        // Exactly 5 gems are given and none are left afterwards, which shows the first level costs
        // 5.
        BuyPowerWithGems(5);
        Program.Run("frames 60");

        Assert.Equal(0, User.gameGold);
        Assert.Equal(1.5f, User.Power_Multiple);
        Assert.Equal("BULLET POWER x1.5", Shown(Power + "BulletPower_Text"));
        // A two-minute boost reads 01:58 once the frames after purchase have run. The panel and
        // the badge show the same time.
        Assert.Equal("01:58", Shown(Power + "SilderText"));
        Assert.Equal("01:58", Shown("Canvas/UIMain/MindleBuff/PowerBuff/PowerTime"));
        Assert.False(Enabled(Power + "DiamondButton"));

        // Past x1 the next level takes a video, and adds three minutes to what is left.
        int videos = Videos;
        Program.Run("click " + Power + "ADSButton");
        Program.Run("frames 60");
        Assert.Equal(videos + 1, Videos);
        Assert.Equal(2f, User.Power_Multiple);
        // The 118 s left plus 180 s gives 298 s. Another 60 frames take one second off, leaving
        // 297, which reads 04:57.
        Assert.Equal("04:57", Shown(Power + "SilderText"));
        Assert.Equal("X2", Shown("Canvas/UIMain/MindleBuff/PowerBuff/PowerLevel"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void ABoostRunsOutWhenItsTimeDoesAcrossARestart()
    {
        BuyPowerWithGems(10);
        Program.Run("click " + Power + "CloseButton");

        // Back 110 seconds later, with 10 of the 120 left.
        User.version = DateTime.Now.AddSeconds(-110).ToString();
        Restart();
        Program.Run("frames 720");
        Assert.Equal(0f, User.Bouns_DieTime);
        Assert.Equal(0, User.Bouns_powerLevel);
        Assert.Equal(1f, User.Power_Multiple);

        // The next boost gets its full two minutes.
        Program.Run("click Canvas/UIMain/PowerButton");
        Program.Run("frames 40");
        Program.Run("click " + Power + "DiamondButton");
        Program.Run("frames 30");
        // The new boost starts from 120 s rather than the leftover; 30 frames later it reads
        // 01:59.
        Assert.Equal("01:59", Shown(Power + "SilderText"));
        Assert.Equal(1.5f, User.Power_Multiple);
        Assert.Empty(Errors);
    }

    [Fact]
    public void AchievementsShowProgressPayClaimsAndTripleAfterAVideo()
    {
        Start();
        Program.Run("click Canvas/UIMain/m_AddLevelButton");
        Program.Run("click Canvas/UIMain/m_AddLevelButton");
        Restart();
        // With the counter at 19, the single ball upgrade in the next click brings row [2] to its
        // target of 20. That lights the gift button.
        User.PlayerAchieveDataList[2].Counter = 19;
        Program.Run("click " + FirstBall);
        Assert.True(GameMain.instance.uiMain.m_GifeLight.activeSelf);

        Program.Run("click Canvas/UIMain/giftButton");
        Program.Run("frames 2");
        Assert.Equal("Upgrade Balls", Shown(Rows + "[2]/Achieve_Title"));
        Assert.Equal("20/20", Shown(Rows + "[2]/Achieve_Explain"));
        Assert.Equal("20", Shown(Rows + "[2]/Gift_Text"));
        Assert.Equal("0/1", Shown(Rows + "[3]/Achieve_Explain"));
        Assert.False(Enabled(Rows + "[3]/Button"));

        // One ball of damage 1 times 20; the next target is 40.
        float gold = User.gold;
        Program.Run("click " + Rows + "[2]/Button");
        Program.Run("frames 20");
        // The claim pays 20 gold and moves the row's target to 40, so the row reads 20/40 and is
        // not claimable again.
        Assert.Equal(gold + 20f, User.gold, 3);
        Assert.Equal("20/40", Shown(Rows + "[2]/Achieve_Explain"));
        Assert.False(Enabled(Rows + "[2]/Button"));

        // Meeting row [3]'s target of 1 directly. The 20 frames let the list show it as claimable
        // before the video claim.
        User.PlayerAchieveDataList[3].Counter = 1;
        Program.Run("frames 20");
        int videos = Videos;
        Program.Run("click " + Rows + "[3]/DoubleButton");
        Assert.Equal(videos + 1, Videos);
        // One video claim on row [3] pays 60 gems.
        Assert.Equal(60, User.gameGold);

        Program.Run("click Canvas/UIAchievement/Tween/CloseButton");
        // With both ready rows claimed, closing the list turns the gift light off.
        Assert.False(GameMain.instance.uiMain.m_GifeLight.activeSelf);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ALevelClearedPastABossCountsTheLevelReachedAndTheBossBeaten()
    {
        Start();
        // Level 20 is a boss level. After Restart, the 90 frames let the reward panel open; a gift
        // is picked and confirmed, which clears the level to 21.
        User.level = 20;
        Restart();
        Program.Run("frames 90");
        Program.Run("toggle Canvas/UIMain/BossAwardPanel/GiftInfo/Gift1");
        Program.Run("frames 120");
        Program.Run("click Canvas/UIMain/BossAwardPanel/GiftInfo/SureButton");
        Program.Run("frames 120");
        Assert.Equal(21, User.level);
        Assert.True(GameMain.instance.uiMain.m_GifeLight.activeSelf);

        Program.Run("click Canvas/UIMain/giftButton");
        Program.Run("frames 2");
        Assert.Equal("Reach Level", Shown(Rows + "[0]/Achieve_Title"));
        // Row [0], "Reach Level", counts the new level as 5/5, and row [3] counts the beaten boss
        // as 1/1.
        Assert.Equal("5/5", Shown(Rows + "[0]/Achieve_Explain"));
        Assert.Equal("1/1", Shown(Rows + "[3]/Achieve_Explain"));
        Assert.Empty(Errors);
    }
}
