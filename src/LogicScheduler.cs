using System;
using System.Collections.Generic;
using CommonWorkFlow;
using UnityEngine;

/// <summary>
/// Runs callbacks after a delay counted in logic frames: GameController drives it once a frame
/// with its frame index, and a delay in seconds becomes TimeHelper.GameIndex frames a second. An
/// entry scheduled under a key replaces the earlier entry with that key; an empty key never does.
/// </summary>
public class LogicScheduler
{
    private class Entry
    {
        public Action callback;
        public int frame;
        public string key;
    }

    private List<Entry> entries = new List<Entry>();
    private int frameIndex;

    public void Schedule(Action callback, float delaySeconds, string key = "")
    {
        if (!string.IsNullOrEmpty(key))
        {
            UnSchedule(key);
        }
        Entry entry = new Entry();
        entry.callback = callback;
        entry.frame = frameIndex + Mathf.CeilToInt(delaySeconds * TimeHelper.GameIndex);
        entry.key = key;
        entries.Add(entry);
    }

    public void UnSchedule(string key)
    {
        entries.RemoveAll(e => e.key == key);
    }

    public void OnLoginLoop(int frameIndex)
    {
        this.frameIndex = frameIndex;
        // Due entries are taken out before they run, so a callback may schedule again, even under
        // its own key.
        List<Entry> due = entries.FindAll(e => e.frame <= frameIndex);
        entries.RemoveAll(e => e.frame <= frameIndex);
        foreach (Entry entry in due)
        {
            entry.callback();
        }
    }
}
