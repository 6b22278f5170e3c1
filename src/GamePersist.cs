using System.IO;
using UnityEngine;

/// <summary>
/// Where the save files live: the app's persistent data folder.
/// </summary>
public static class GamePersist
{
    public static void Init()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
    }

    public static string GetSavePath(string fileName)
    {
        return Path.Combine(Application.persistentDataPath, fileName);
    }
}
