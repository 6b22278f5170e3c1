/*
 * Plays the game through Program.Run clicks and toggles on UI paths, and through Fresh's Tap on
 * world positions, then checks both the text shown and the state behind it in UserData, WorldRoot,
 * GameMain and BulletManager. Time moves only through Player.Frame and Player.Frames. Block HP is
 * kept as a value and a power of 1000, so Units turns it into one plain number before any sum or
 * comparison.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The main screen's jobs from the start: idle play and level clears, tapping blocks, the shoot
/// button and auto-fire, the collect popup and the developer buttons.
/// </summary>
public class MainScreenTests : Fresh
{
    const string UIMain = "Canvas/UIMain/";
    /// <summary>
    /// A bracketed index picks one of the cloned items: [0] is the tap damage and [1] the free
    /// first ball.
    /// </summary>
    const string BallItem = UIMain + "BottomPanel/Content/BallPanel/Scroll View/Viewport/Content/BallItem(Clone)";
    /// <summary>
    /// The first tile in the gain panel, which buys auto-fire.
    /// </summary>
    const string AutoFireTile = UIMain + "BottomPanel/Content/GainPanel/Scroll View/Viewport/Content/TechnologyItem(Clone)[0]/_ItemButton";
    const string ShootButton = UIMain + "RightShootButton/ShootButton";
    const string CollectPanel = "Canvas/Popups/NewCollectMask(Clone)/Tween/GoldCollectPanel/";

    static WorldRoot World { get { return GameMain.instance.worldRoot; } }

    static List<BlockBody> Alive()
    {
        return World._squareParent.Where(b => !b._IsDie).ToList();
    }

    // A block's HP in plain units.
    static double Units(BlockBody block)
    {
        // For example, 2.25 at index 1 is 2250.
        return block._CurrentHP * Math.Pow(1000, block._CurrentHPIndex);
    }

    static int BulletsInFlight()
    {
        // Inactive bullets stay in the pool as children, so only the active ones are counted.
        return BulletManager.instance.GetComponentsInChildren<Bullet>().Count(b => b.gameObject.activeSelf);
    }

    static void BuyAutoFire()
    {
        // The gain panel has to be shown by its toggle before its tile can be clicked.
        Program.Run("toggle " + UIMain + "BottomPanel/BottomToggle/GainToggle");
        Program.Run("click " + AutoFireTile);
    }

    [Fact]
    public void IdleBallsWearBlocksDownAndAClearedLevelSpawnsAStrongerOne()
    {
        Start();
        List<BlockBody> level1 = Alive();
        double level1Hp = level1.Sum(Units);
        // The HP texts show the same blocks' HP, so they can be summed as plain numbers.
        float shownBefore = level1.Sum(b => float.Parse(b._HPText.text, CultureInfo.InvariantCulture));

        Program.Run("click " + BallItem + "[1]/_ItemButton");
        Player.Frames(300);
        Assert.True(level1.Sum(b => b._IsDie ? 0f : float.Parse(b._HPText.text, CultureInfo.InvariantCulture)) < shownBefore);
        // The damage dealt appears as gold pending on the collect button.
        Assert.True(float.Parse(Shown(UIMain + "_CollectButText").Replace("COLLECT\\n", ""), CultureInfo.InvariantCulture) > 0);

        // Taps the first living block until the level goes up, giving up after 600 tries; a frame
        // passes when no block is left, so the next layout can spawn.
        for (int i = 0; i < 600 && UserData.instance.level == 1; i++)
        {
            BlockBody block = Alive().FirstOrDefault();
            if (block != null) Tap(block.transform.position); else Player.Frame();
        }
        Player.Frames(60);
        Assert.Equal("lv.2", Shown(UIMain + "_LevelText"));
        // The new layout splits the level's HP, well above level 1's, over its blocks (a destroyed
        // block drops its last fraction of a point).
        double level2Hp = World._squareParent.Sum(Units) + World._CurrentHitDamage * Math.Pow(1000, World._CurrentHitDamageIndex);
        double total = World._LifeSquareTotalHP * Math.Pow(1000, World._LifeSquareTotalHPIndex);
        // Level 2's HP is at least twice level 1's and no more than the level's total, with a
        // small margin for float rounding.
        Assert.InRange(level2Hp, 2 * level1Hp, total * 1.001);
        Assert.Empty(Errors);
    }

    [Fact]
    public void TheLevelBarAndTheAmmoGaugeShowTheirFill()
    {
        Start();
        Program.Run("click " + BallItem + "[1]/_ItemButton");
        Player.Frames(300);
        // After some idle play, the level bar is partly filled.
        Assert.Matches(@"\[fill 0\.\d+\]", Program.Show(UIMain + "_sliderImage"));

        Program.Run("click " + ShootButton);

        // One shot takes a twentieth of the ammo gauge.
        Assert.Contains("BulletRatio  [fill 0.95]", Program.Show(UIMain + "RightShootButton"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void TappingABlockTakesTheTapDamage()
    {
        Start();
        float tap = float.Parse(Shown(BallItem + "[0]/_ItemDamageText"), CultureInfo.InvariantCulture);
        // The block with the most HP is chosen so that one tap does not destroy it.
        BlockBody block = Alive().OrderByDescending(b => b._CurrentHP).First();
        float hp = block._CurrentHP;

        Tap(block.transform.position);

        Assert.Equal(hp - tap, block._CurrentHP, 3);
        Assert.Equal((hp - tap).ToString("0"), block._HPText.text);
        // The tap's damage is pending as gold on the collect button.
        Assert.Equal("COLLECT\\n" + tap, Shown(UIMain + "_CollectButText"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void TapsHitSixTimesAsHardWhileAutoFireRuns()
    {
        Start();
        BuyAutoFire();
        // Buying auto-fire starts the boost timer that makes taps six times as strong.
        Assert.True(UserData.instance.tapXSixTime > 0);
        BlockBody block = Alive().OrderByDescending(b => b._CurrentHP).First();
        float hp = block._CurrentHP;

        Tap(block.transform.position);

        // What falls below 1 HP is destroyed.
        float left = hp - 6 * UserData.instance.currentBallDamage[0];
        Assert.Equal(left < 1f ? 0f : left, block._CurrentHP, 3);
        Assert.Empty(Errors);
    }

    [Fact]
    public void TheShootButtonFiresFromEveryBallAndAutoFireShootsByItself()
    {
        Start();
        // The extra gold pays for the second ball.
        Program.Run("click " + UIMain + "m_AddGoldButton");
        Program.Run("click " + BallItem + "[1]/_ItemButton");
        Program.Run("click " + BallItem + "[2]/_ItemButton");
        BallBody[] balls = World._CurrentBallList.Where(b => b != null).ToArray();
        Assert.Equal(2, balls.Length);
        ShootBullet shoot = GameMain.instance.uiMain.NowShootButtet;

        Program.Run("click " + ShootButton);
        // The first shot fills the empty pool: one bullet for each of each ball's angles.
        Assert.Equal(balls.Sum(b => b.BulletAngles.Count), BulletManager.instance.transform.childCount);
        Assert.True(shoot.BulletRatio.fillAmount < 1f);
        for (int i = 0; i < 19; i++)
        {
            Program.Run("click " + ShootButton);
        }
        // 20 shots all but empty the gauge.
        Assert.True(shoot.BulletRatio.fillAmount < 0.1f);
        Player.Frames(600);
        // Over 600 frames the gauge refills completely.
        Assert.Equal(1f, shoot.BulletRatio.fillAmount);
        // The bullets burst on the blocks they hit.
        Assert.True(World.tatter_boomParent.GetComponentsInChildren<ParticleSystem>().Sum(p => p.Plays) > 0);

        BuyAutoFire();
        // Each auto-fire shot leaves bullets in flight at the end of its frame.
        Assert.True(Enumerable.Range(0, 30).Count(i => { Player.Frame(); return BulletsInFlight() > 0; }) > 0);
        // Auto-fire does not use up the gauge.
        Assert.Equal(1f, shoot.BulletRatio.fillAmount);
        Assert.Empty(Errors);
    }

    [Fact]
    public void AnEmptyGaugeStopsAManualShot()
    {
        Start();
        Program.Run("click " + BallItem + "[1]/_ItemButton");
        // The gauge is not to refill while the test runs.
        BulletManager.instance.RefillTime = 1e6f;
        for (int i = 0; i < BulletManager.instance.MaxBullet; i++)
        {
            Program.Run("click " + ShootButton);
        }
        // Lets the bullets already fired finish their flight.
        Player.Frames(150);
        Assert.Equal(0, BulletsInFlight());

        Program.Run("click " + ShootButton);

        Assert.Equal(0, BulletsInFlight());
        // The empty gauge stops the shot before any bullet leaves the pool.
        Assert.Equal(0f, BulletManager.instance.RetentionBullet(), 3);
        Assert.Empty(Errors);
    }

    [Fact]
    public void AutoFireStopsWhenItsBoostRunsOut()
    {
        Start();
        Program.Run("click " + BallItem + "[1]/_ItemButton");
        BuyAutoFire();
        // Leaves the boost only a little time, so that 450 frames outlast it and the last bullets
        // it fired.
        UserData.instance.tapXSixTime = 1f;

        Player.Frames(450);

        Assert.Equal(0f, UserData.instance.tapXSixTime);
        Assert.Equal(0, BulletsInFlight());
        Assert.Empty(Errors);
    }

    [Fact]
    public void CollectBanksThePendingGoldAndDoubleBanksTwice()
    {
        Start();
        Program.Run("click " + BallItem + "[1]/_ItemButton");
        Player.Frames(300);
        Program.Run("click " + UIMain + "_CollectButton");
        Assert.Equal("Double", Shown(CollectPanel + "DoubleGoldButton/Text"));
        // The gold pending when the popup opens is the amount Collect banks.
        float pending = GameMain.instance._CurrentGold;
        Assert.True(pending > 0);

        Program.Run("click " + CollectPanel + "CollectButton");
        // The player started with no gold, so what is banked equals what was pending.
        Assert.Equal(pending, UserData.instance.gold);
        // What was banked is not pending again after a restart.
        Restart();
        // After the restart the pending gold counts up again from what remained, and the popup is
        // not reopened.
        Assert.True(GameMain.instance._CurrentGold < pending);
        Assert.DoesNotContain("NewCollectMask", Program.Show("Canvas/Popups"));
        Player.Frames(300);
        // The assets text is checked after frames have passed, once the screen shows the banked
        // gold.
        Assert.Equal(pending.ToString("0"), Shown(UIMain + "_AssetsText"));

        Program.Run("click " + UIMain + "_CollectButton");
        float pending2 = GameMain.instance._CurrentGold;
        Program.Run("click " + CollectPanel + "DoubleGoldButton");

        Assert.Equal(pending + 2 * pending2, UserData.instance.gold);
        // Blocks hit in the frames after the video still add to what is pending.
        Assert.True(GameMain.instance._CurrentGold < pending2);
        Assert.Empty(Errors);
    }

    [Fact]
    public void DeveloperButtonsSpeedUpAndAddGoldAndLevels()
    {
        Start();
        foreach (float scale in new[] { 2f, 3f, 1f })
        {
            Program.Run("click " + UIMain + "m_TimeScaleButton");
            // Each press moves the time scale through 2, 3 and back to 1.
            Assert.Equal(scale, Time.timeScale);
        }

        Program.Run("click " + UIMain + "m_AddGoldButton");
        Program.Run("click " + UIMain + "m_AddLevelButton");
        // Buying the free first ball redraws the top panel.
        Program.Run("click " + BallItem + "[1]/_ItemButton");

        Assert.Equal("500", Shown(UIMain + "_AssetsText"));
        // The level button adds ten levels to level 1.
        Assert.Equal("lv.11", Shown(UIMain + "_LevelText"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void ALevelWhoseHpPassesAUnitStillSplitsItOverItsBlocks()
    {
        Start();
        // Cleared, level 1's block HP of 100 grows to 150, and the level's total to 2.25K.
        UserData.instance.currentSquareHP = 100f;
        foreach (BlockBody block in Alive())
        {
            // Each hit is far more than a block's HP, so the whole level clears at once.
            block.HitCast(999f, 0);
        }
        Player.Frames(150);

        Assert.Equal(2, UserData.instance.level);
        // The 2.25K total now has index 1, yet the blocks' plain HP still adds up to about 2250.
        Assert.InRange(World._squareParent.Sum(Units), 2249.0, 2251.0);
        // No block gets less than the level's block HP of 100 after the split.
        Assert.All(Alive(), b => Assert.True(Units(b) >= 100));
        Assert.Empty(Errors);
    }
}
