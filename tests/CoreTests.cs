/*
 * Checks the core helpers, mostly without the game running: thousand-based number arithmetic, two
 * frame-driven timers and a scheduler, the panel stack, and background save tasks. The timers and
 * the scheduler move only when the test calls Update or OnLoginLoop, and the assertions take each
 * such step as 1/60 s. Only the panel test starts the game. As a Fresh subclass, each test gets a
 * new player and its own save folder.
 */
using System;
using System.IO;
using System.Threading;
using CommonWorkFlow.UIBase;
using GameBasic;
using UnityEngine;
using Xunit;

public class CoreTests : Fresh
{
    [Fact]
    public void MathfExpandAddsSubtractsAndComparesAcrossUnits()
    {
        // 999 + 2 plain units makes 1001, which comes back as 1.001 at ADDIndex 1, so each index
        // is a power of 1000.
        Assert.Equal(1.001f, MathfExpand.ADD(999f, 0, 2f, 0), 4);
        Assert.Equal(1, MathfExpand.ADDIndex);
        // 1.5 at index 2 (1.5M) plus 500 at index 1 (0.5M) makes 2.0M, so the result stays at
        // index 2.
        Assert.Equal(2f, MathfExpand.ADD(1.5f, 2, 500f, 1), 4);
        Assert.Equal(2, MathfExpand.ADDIndex);

        // 1 at index 1 is 1000; taking 1 away leaves 999, which drops back to index 0.
        Assert.Equal(999f, MathfExpand.SUB(1f, 1, 1f, 0), 3);
        Assert.Equal(0, MathfExpand.MathfSUBIndex);
        // 3 less 1000 is negative, and CheckNum turns that into 0.
        Assert.Equal(0f, MathfExpand.CheckNum(MathfExpand.SUB(3f, 0, 1f, 1), MathfExpand.MathfSUBIndex));

        // 1000 against 999 is larger, but 5 against 10 (0.01 at index 1) is not.
        Assert.True(MathfExpand.Compare(1f, 1, 999f, 0));
        Assert.False(MathfExpand.Compare(5f, 0, 0.01f, 1));
        // Equal values compare as true.
        Assert.True(MathfExpand.Compare(7f, 0, 7f, 0));
        // 2M (2 at index 2) written at index 1 is 2000.
        Assert.Equal(2000f, MathfExpand.CompareMax(2f, 2, 1));
    }

    [Fact]
    public void TimedActionFiresAfterItsDelayThenEachIntervalOrWhenStartedAgain()
    {
        int ticks = 0;
        // First fires at 1.5 s, then every 1 s after that.
        var main = new TimedAction(() => ticks++, 1.5f, 1f, null, null);
        int shots = 0;
        TimedAction shoot = null;
        // Fires once after 0.25 s and restarts itself with a 0.5 s delay each time, so it repeats.
        shoot = new TimedAction(() => { shots++; shoot.startDelay = 0.5f; shoot.Start(); }, 0.25f);
        var once = new TimedAction(() => shots += 100, 0.1f);

        // 160 steps are about 2.67 s.
        for (int frame = 0; frame < 160; frame++)
        {
            main.Update();
            shoot.Update();
            once.Update();
        }

        // main fires at 1.5 s and 2.5 s; the next would be 3.5 s.
        Assert.Equal(2, ticks);
        // shoot fires at 0.25, 0.75, 1.25, 1.75 and 2.25 s (the next would be 2.75 s), and once
        // adds 100 a single time.
        Assert.Equal(5 + 100, shots);
    }

    [Fact]
    public void TimeCounterCountsTowardsItsTarget()
    {
        var timer = new TimeCounter();
        timer.target = 0;
        timer.Start();
        // A target of 0 counts as no target.
        Assert.False(timer.HasTarget());

        timer.SetTarget(1.5f);
        timer.Start();
        for (int frame = 0; frame < 45; frame++) timer.Update();
        Assert.False(timer.ReachTarget());
        // 45 steps reach 0.75 s, half of the 1.5 s target.
        Assert.Equal(0.5f, timer.Completion, 2);
        // 91 steps in all just pass 1.5 s; the completion then stays at 1.
        for (int frame = 0; frame < 46; frame++) timer.Update();
        Assert.True(timer.ReachTarget());
        Assert.Equal(1f, timer.Completion);
    }

    [Fact]
    public void LogicSchedulerReplacesAKeyedEntryAndUnschedulesIt()
    {
        var scheduler = new LogicScheduler();
        string ran = "";
        scheduler.Schedule(() => ran += "a", 1f, "loop");
        // The same key "loop" replaces the entry that appends "a", so "a" never runs.
        scheduler.Schedule(() => ran += "b", 1f, "loop");
        scheduler.Schedule(() => ran += "c", 0.5f);
        scheduler.Schedule(() => ran += "d", 0.5f);
        scheduler.Schedule(() => ran += "e", 0.1f, "gone");
        // Unscheduling by key removes "e" before it is due.
        scheduler.UnSchedule("gone");

        for (int frame = 0; frame <= 29; frame++) scheduler.OnLoginLoop(frame);
        Assert.Equal("", ran);
        // The 0.5 s entries fall due at frame 30 and run in the order they were scheduled; the 1 s
        // entry falls due at frame 60.
        scheduler.OnLoginLoop(30);
        Assert.Equal("cd", ran);
        for (int frame = 31; frame <= 60; frame++) scheduler.OnLoginLoop(frame);
        Assert.Equal("cdb", ran);
    }

    [Fact]
    public void WindowSwitchReturnsToThePanelThatWasOpenBefore()
    {
        Start();
        PanelManager pm = PanelManager.instance;

        BaseView a = pm.OpenPanel<BaseView>("A", "Prefabs/UI/A", OpenPanelType.Open_Mul, true, null, false);
        BaseView b = pm.OpenPanel<BaseView>("B", "Prefabs/UI/B", OpenPanelType.Open_Mul, true, null, false);
        Assert.Same(pm.UITransform, a.transform.parent);
        // Open_Mul hides the panel that was open before.
        Assert.False(a.gameObject.activeSelf);
        Assert.True(b.gameObject.activeSelf);

        BaseView c = pm.OpenPanel<BaseView>("C", "Prefabs/UI/C", OpenPanelType.Open_NotDisable, true, null, false);
        // Open_NotDisable leaves the panel below it showing.
        Assert.True(b.gameObject.activeSelf);
        pm.CloseCurrentPanel();
        Assert.False(c.gameObject.activeSelf);
        pm.CloseCurrentPanel();
        Assert.False(b.gameObject.activeSelf);
        // Each close hides the top panel and shows the one opened before it again.
        Assert.True(a.gameObject.activeSelf);
        // Reopening a panel by name returns the same instance.
        Assert.Same(a, pm.OpenPanel<BaseView>("A", "Prefabs/UI/A", OpenPanelType.Open_Mul, true, null, false));
    }

    [Fact]
    public void PersistTaskWritesInTheBackgroundAndReadsBack()
    {
        GamePersist.Init();
        string path = GamePersist.GetSavePath("Save.json");
        // Saves go under the folder that Fresh set as the persistent data path.
        Assert.Equal(Path.Combine(SaveFolder, "Save.json"), path);

        new PersistTask(PersistTask.Type.Write, path, "first").Submit();
        new PersistTask(PersistTask.Type.Write, path, "second").Submit();
        var read = new PersistTask(PersistTask.Type.Read, path);
        // Polls for up to about 2 s, because the writes run in the background and the later write
        // is the one expected to remain.
        for (int i = 0; i < 100 && read.data != "second"; i++)
        {
            Thread.Sleep(20);
            // The file may not exist yet or may still be being written; FileNotFoundException is
            // also an IOException.
            try { read.Execute(); } catch (IOException) { }
        }
        Assert.Equal("second", read.data);

        new PersistTask(PersistTask.Type.Delete, path).Execute();
        Assert.Throws<FileNotFoundException>(() => new PersistTask(PersistTask.Type.Read, path).Execute());
    }
}
