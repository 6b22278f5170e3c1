/*
 * Stand-in for the Unity engine (not Unity's code): the device and the app around the game.
 * Application (persistentDataPath under the folder that the environment variable
 * UNITY_PERSISTENT_DATA_PATH names, the network that UNITY_NO_NETWORK=1 takes away, Quit),
 * Debug (to the standard error stream, and to Application.logMessageReceived), PlayerPrefs (a JSON
 * file in persistentDataPath, written on Save and on quit), Screen (1080 x 1920 unless set),
 * QualitySettings and Handheld (nothing vibrates).
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Logged(string message, string stack, LogType type) { logMessageReceived?.Invoke(message, stack, type); }

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity3d", "Game");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        /// <summary>
        /// The program's own folder, without a trailing separator, unlike Unity, where dataPath is
        /// the project's Assets folder in the Editor or the player's data folder in a build.
        /// </summary>
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage
        {
            // Only ChineseSimplified or English comes back here, chosen from the current UI
            // culture, unlike Unity, which reports the device language among its many
            // SystemLanguage values.
            get { return System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh" ? SystemLanguage.ChineseSimplified : SystemLanguage.English; }
        }
        public static NetworkReachability internetReachability
        {
            // Never ReachableViaCarrierDataNetwork in this stub, whereas Unity can report a
            // carrier data network on a mobile device.
            get { return Environment.GetEnvironmentVariable("UNITY_NO_NETWORK") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
        }
        /// <summary>Nothing is opened here.</summary>
        public static void OpenURL(string url) { }
        public static void Quit() { Player.Quit(); }
    }

    public static class Debug
    {
        static void Write(LogType type, string message, string stack = "")
        {
            Console.Error.WriteLine(type == LogType.Log ? message : type + ": " + message + (stack == "" ? "" : "\n" + stack));
            Application.Logged(message, stack, type);
        }
        public static void Log(object message) { Write(LogType.Log, message?.ToString() ?? "Null"); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message?.ToString() ?? "Null"); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? ""); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                    values = System.IO.File.Exists(File) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, object>();
                return values;
            }
        }
        /// <summary>Reads the saved values again, as a new start of the app does.</summary>
        internal static void Reload() { values = null; }

        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static void SetInt(string key, int value) { Values[key] = (long)value; }
        public static void DeleteAll() { Values.Clear(); }
        public static void Save() { if (values != null) System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(values)); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Handheld
    {
        public static void Vibrate() { }
    }
}
