/*
 * Plays the main screen through Program.Run commands, direct taps and frames from Player. Its
 * helpers read the split gold value as one number, format an amount the way the screen does, and
 * run frames until a condition holds. Frame counts read as 60 a second. m_AddLevelButton adds 10
 * levels per click: 5 + 4 × 10 = 45 in the boss test. Neither Until nor TapBlocksUntil fails on
 * its own, so tests assert on the condition afterwards.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The main screen's progress: buying and upgrading balls, a boss and its reward, prestige, the
/// bonus pickups and the frozen star, each played from the start with the player's commands.
/// </summary>
public class ProgressTests : Fresh
{
    const string Main = "Canvas/UIMain/";
    const string Balls = Main + "BottomPanel/Content/BallPanel/Scroll View/Viewport/Content/BallItem(Clone)";
    const string BigBalls = Main + "BottomPanel/Content/PrestigePanel/Scroll View/Viewport/Content/BallItem(Clone)";
    const string Reward = "Canvas/UIRamdomRewardPanel";

    static UserData User { get { return UserData.instance; } }

    /// <summary>The gold the player holds, as one number.</summary>
    static double Gold { get { return User.gold * Math.Pow(1000, User.goldIndex); } }

    /// <summary>An amount of gold as the screen shows it.</summary>
    static string ShownGold(double gold)
    {
        // The two steps keep this order because the index passed on is MathfExpand.MathfForIndex
        // as it stands after AsForFloat has run on this amount.
        float value = MathfExpand.AsForFloat((float)gold, 0);
        return GameMain.instance.GetCompanyStr(value, MathfExpand.MathfForIndex);
    }

    /// <summary>
    /// Repeats one click times times; a count of zero or less clicks nothing.
    /// </summary>
    static void Click(string path, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            Program.Run("click " + path);
        }
    }

    /// <summary>Runs frames until done holds, at most max of them.</summary>
    static bool Until(Func<bool> done, int max)
    {
        // Stops at the first check where done holds, and runs at most max frames.
        for (int i = 0; i < max && !done(); i++)
        {
            Player.Frame();
        }
        // Checked again after the loop, so a condition met on the last allowed frame still returns
        // true. With max 0 this is a single check and no frame runs.
        return done();
    }

    /// <summary>The player taps every standing block until done holds.</summary>
    void TapBlocksUntil(Func<bool> done)
    {
        // At most 300 rounds of 5 frames each, or 1,500 frames. It returns without failing if done
        // never holds.
        for (int i = 0; i < 300 && !done(); i++)
        {
            // Dead and inactive blocks are skipped. ToList takes a snapshot first, so blocks that
            // die from these taps do not change the list being walked.
            foreach (BlockBody block in GameMain.instance.worldRoot._squareParent.Where(b => !b._IsDie && b.gameObject.activeInHierarchy).ToList())
            {
                Tap(block.transform.position);
            }
            Player.Frames(5);
        }
    }

    [Fact]
    public void BuyingAndHoldingABallRowSpendsGoldAndAnUnaffordableUpgradeOffersFiveLevelsForAVideo()
    {
        Start();
        Click(Main + "m_AddGoldButton", 2);
        Click(Main + "m_AddLevelButton", 2);
        Click(Balls + "[1]/_ItemButton");
        Click(Balls + "[2]/_ItemButton");
        Assert.Contains("WorldRoot/BallList/BallBody(Clone)[1]", Program.Show("WorldRoot/BallList"));
        // Two gold clicks and two level clicks, minus the two ball purchases, leave 800 in the
        // balance.
        Assert.Equal(800, Gold, 3);

        // Held for a second, the row buys a level every 0.2 s after the first 0.5 s.
        Program.Run("hold " + Balls + "[2]/_ItemButton 60");
        // The row has now turned to the video offer: the next level, 399, is more than the 107
        // left, so the button shows "Lv.+5" and its buttonController is gone.
        Player.Frames(2);
        string row = Program.Show(Balls + "[2]");
        Assert.Contains("_ItemLevelText  \"Level3\"", row);
        Assert.Contains("_ItemButText  \"399\"", row);
        Assert.Contains("_buttonText  \"Lv.+5\"", row);
        Assert.DoesNotContain("buttonController", row);
        Assert.Equal(107, Gold, 3);
        Assert.True(User.currentBallDamage[2] > 6f);

        // The release after the row turned to the video armed it; the next click watches it.
        Player.Frames(10);
        // The armed video click adds five levels, from 3 to 8, without spending gold, so the
        // balance stays at 107.
        Click(Balls + "[2]/_ItemButton");
        Assert.Contains("_ItemLevelText  \"Level8\"", Program.Show(Balls + "[2]"));
        Assert.Equal(8, User.currentBallLevel[2]);
        Assert.Equal(107, Gold, 3);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ABossIsDugAndItsDoubledRewardPaysTwiceThePickedGiftAndTheLevelAdvances()
    {
        Start();
        Click(Main + "m_AddGoldButton", 6);
        Click(Balls + "[1]/_ItemButton");
        Click(Balls + "[0]/_ItemButton", 110);
        WorldRoot world = GameMain.instance.worldRoot;
        TapBlocksUntil(() => world.bossItem.gameObject.activeInHierarchy);
        Assert.Equal(5, User.level);
        // Waits up to 1,800 frames (30 s) for some cell of terrainList[0] to turn false, meaning
        // the boss has dug into the ground.
        Assert.True(Until(() => Data.ter.terrainList[0].Cast<bool>().Contains(false), 1800));

        // Level 5 gives no reward; at 45 the same boss does.
        Click(Main + "m_AddLevelButton", 4);
        Tap(world.bossItem.transform.position);
        Assert.True(Until(() => world._uiBossAwardPanel.gameObject.activeSelf, 120));
        Program.Run("toggle " + Main + "BossAwardPanel/GiftInfo/Gift2");
        Player.Frames(120);
        string gift = Program.Show(Main + "BossAwardPanel/GiftInfo/Gift2/Info/Text");
        // Half the boss's starting HP as one number. For example, _StartHP 1.5 at _StartHPIndex 2
        // gives 1,500,000 / 2 = 750,000.
        double half = world.bossItem._StartHP * Math.Pow(1000, world.bossItem._StartHPIndex) / 2;
        // Finds which of 1, 2 or 3 times half the HP the picked gift shows. Single fails if no
        // multiple matches or if more than one does.
        int multiple = new[] { 1, 2, 3 }.Single(m => gift.Contains("\"" + ShownGold(half * m) + "\""));
        Click(Main + "BossAwardPanel/GiftInfo/DoubleButton");
        // The double button pays twice the picked gift, and the tip shows that sum with a leading
        // "+".
        Assert.Contains("\"+" + ShownGold(half * multiple * 2) + "\"", Program.Show(Main + "_GoldTipsText"));
        Assert.True(Until(() => !world._uiBossAwardPanel.gameObject.activeSelf, 120));
        Assert.Equal(46, User.level);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ALevelAbove40WithA3InItStaysABossLevelAfterARestart()
    {
        Start();
        Click(Main + "m_AddGoldButton", 6);
        Click(Balls + "[0]/_ItemButton", 110);
        // One level cleared brings the game to 2; four level clicks then give 42, and the blocks
        // are tapped until the boss appears at 43.
        TapBlocksUntil(() => User.level == 2);
        Click(Main + "m_AddLevelButton", 4);
        TapBlocksUntil(() => GameMain.instance.worldRoot.bossItem.gameObject.activeInHierarchy);
        Assert.Equal(43, User.level);

        // After a Restart the level is still 43 and the boss is standing again.
        Restart();
        Player.Frames(120);
        Assert.True(GameMain.instance.worldRoot.bossItem.gameObject.activeInHierarchy);
        Assert.Equal(43, User.level);
        Assert.Empty(Errors);
    }

    [Fact]
    public void TheLevel10BossRewardsCollectPaysThePickedGift()
    {
        Start();
        User.level = 10;
        Restart();
        WorldRoot world = GameMain.instance.worldRoot;
        Assert.True(Until(() => world._uiBossAwardPanel.gameObject.activeSelf, 120));
        Program.Run("toggle " + Main + "BossAwardPanel/GiftInfo/Gift3");
        Player.Frames(120);
        string gift = Shown(Main + "BossAwardPanel/GiftInfo/Gift3/Info/Text");

        // The balance held nothing before this collect, so its shown form should equal the gift's
        // text exactly.
        Click(Main + "BossAwardPanel/GiftInfo/SureButton");
        Player.Frames(120);

        Assert.Equal(gift, ShownGold(Gold));
        Assert.Equal(11, User.level);
        Assert.Empty(Errors);
    }

    [Fact]
    public void PrestigeAtItsLevelRestartsWithTheGoldKeptAndABigBallThatUpgradesWithGold()
    {
        Start();
        Click(Main + "m_AddGoldButton", 3);
        // Three level clicks reach 31, past the lv30 the prestige row asks for.
        Click(Main + "m_AddLevelButton", 3);
        Click(Balls + "[1]/_ItemButton");
        Program.Run("toggle " + Main + "BottomPanel/BottomToggle/PrestigeToggle");
        Assert.Contains("_ItemButText  \"lv30\"", Program.Show(BigBalls + "[0]"));
        double gold = Gold;
        Click(BigBalls + "[0]/_ItemButton");
        Player.Frames(30);
        Click("Canvas/UIPerstigeTipsPanel/m_ContinueButton");
        Player.Frames(30);
        Assert.Equal(1, User.level);
        Assert.Equal(1, User.bigBallCount);
        Assert.False(User.unlockBigBall[0]);
        Assert.Contains("WorldRoot/_BigBallList/BigBallBody(Clone)", Program.Show("WorldRoot/_BigBallList"));
        // The gold held before prestige is still there, compared to whole units.
        Assert.Equal(gold, Gold, 0);

        // The card is read before the upgrade, so the price it shows can be checked against the
        // gold the upgrade actually spent.
        string card = Program.Show(BigBalls + "[0]");
        Click(BigBalls + "[0]/_ItemButton");
        Assert.Equal(2, User.currentBigBallLevel[0]);
        Assert.Contains("_ItemLevelText  \"Level2\"", Program.Show(BigBalls + "[0]"));
        Assert.Contains("\"" + ShownGold(gold - Gold) + "\"", card);
        Assert.Empty(Errors);
    }

    [Fact]
    public void TheBonusDiamondOpensTheRandomRewardThatPaysOnceOrDoubleAndComesBackAfterIt()
    {
        Start();
        Click(Main + "m_AddLevelButton");
        // Waits up to 600 frames (10 s) for the bonus diamond to show among the pickups.
        Assert.True(Until(() => Program.Show(Main + "BounsReward").Contains("DiamandReward"), 600));
        Click(Main + "BounsReward/DiamandReward");
        Player.Frames(30);
        Assert.Contains(Reward + "/m_AddGoldText  \"5G\"", Program.Show(Reward));
        Click(Reward + "/m_PlayADSButton");
        Player.Frames(120);
        // The video choice pays the offered 5 gems once and closes the reward panel.
        Assert.Equal(5, User.gameGold);
        Assert.DoesNotContain(Reward, Program.Show("Canvas"));

        // The main screen is back, and so is the diamond.
        Assert.True(Until(() => Program.Show(Main + "BounsReward").Contains("DiamandReward"), 600));
        Click(Main + "BounsReward/DiamandReward");
        Player.Frames(30);
        Click(Reward + "/m_PlayDoubleButton");
        Player.Frames(120);
        // The double choice adds 10 more on top of the earlier 5, giving 15.
        Assert.Equal(15, User.gameGold);
        Assert.Empty(Errors);
    }

    [Fact]
    public void PastLevel24AFrozenStarAppearsOnABlockAndSeventeenTapsPayGems()
    {
        Start();
        // Three level clicks reach 31, past level 24 where the star can appear.
        Click(Main + "m_AddLevelButton", 3);
        Click(Balls + "[1]/_ItemButton");
        FrozenStar star = GameMain.instance.worldRoot.m_FrozenStar;
        // Waits up to 6,000 frames (100 s) for the star's collider to turn on. The 30 frames after
        // that let it settle before the taps.
        Assert.True(Until(() => star.m_CCollider.enabled, 6000));
        Player.Frames(30);
        for (int i = 0; i < 16; i++)
        {
            Tap(star.transform.position);
        }
        // Sixteen taps pay nothing. The seventeenth pays 4 to 11 gems and turns the collider off.
        Assert.Equal(0, User.gameGold);
        Assert.True(User.IsShowFrozenStar);
        Tap(star.transform.position);
        Assert.InRange(User.gameGold, 4, 11);
        Assert.False(star.m_CCollider.enabled);
        Assert.Empty(Errors);
    }
}
