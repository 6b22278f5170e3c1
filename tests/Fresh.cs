using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the player afresh, with its saves in a new temporary folder; Errors holds
/// what the game logged as an error or an exception.
/// </summary>
public abstract class Fresh : IDisposable
{
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> Errors = new List<string>();

    protected Fresh()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", SaveFolder);
        Player.Reset();
        Application.logMessageReceived += Logged;
    }

    void Logged(string message, string stack, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception) Errors.Add(message + "\n" + stack);
    }

    /// <summary>
    /// Starts the game as play/ does: the loading scene, then the main screen.
    /// </summary>
    protected void Start()
    {
        Scenes.Register();
        Program.Start();
    }

    /// <summary>
    /// Quits, which saves in the background, and starts again on the same save; the save is also
    /// written at once, so that the background write cannot race the new start's read.
    /// </summary>
    protected void Restart()
    {
        Program.Run("quit");
        UserData.instance.Save();
        Player.Reset();
        Start();
    }

    /// <summary>
    /// What show prints after the path and before the pixel: a text without its quotes, or a
    /// button's state.
    /// </summary>
    protected static string Shown(string path)
    {
        string[] parts = Program.Show(path).Split('\n')[0].TrimEnd('\r').Split("  ");
        return parts.Length < 3 ? "" : parts[1].Trim('"');
    }

    /// <summary>
    /// Taps the screen pixel where a world position shows: 192 pixels a world unit, the camera at
    /// the origin.
    /// </summary>
    protected static void Tap(Vector3 world)
    {
        Program.Run(FormattableString.Invariant($"tap {540f + world.x * 192f} {960f + world.y * 192f}"));
    }

    public void Dispose()
    {
        Application.logMessageReceived -= Logged;
        Player.Reset();
        if (Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true);
    }
}
