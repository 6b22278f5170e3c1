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

    public void Dispose()
    {
        Application.logMessageReceived -= Logged;
        Player.Reset();
        if (Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true);
    }
}
