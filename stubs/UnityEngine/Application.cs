// Stand-in for the Unity engine: Application, Screen, SleepTimeout, SystemInfo, Input, KeyCode, Debug, LogType,
// PlayerPrefs and the platform enums. The host sets the application's values through the public setters;
// Quit() only raises Engine.QuitRequested (the host ends its loop after the frame); OpenURL is recorded.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
        ChineseTraditional, Unknown
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    /// <summary>
    /// Only five keys exist here; Unity's KeyCode has every key and mouse button, with these same
    /// values.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string identifier { get; set; } = "com.example.game";
        public static string version { get; set; } = "1.0";
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-persistent");
        public static string streamingAssetsPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-streaming");
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static bool isEditor { get; set; }
        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url) { Engine.OpenedURLs.Add(url); }

        public static void Quit() { Engine.QuitRequested = true; }

        /// <summary>A listener's exception does not reach the code that logged; it is written out, as Unity does.</summary>
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handlers = logMessageReceived;
            if (handlers == null) return;
            foreach (LogCallback handler in handlers.GetInvocationList())
            {
                try { handler(condition, stackTrace, type); }
                catch (Exception e) { Console.Error.WriteLine("[Exception in a log listener] " + e); }
            }
        }
    }

    public sealed class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 in this stub whatever the window; Unity reports the real screen or
        /// window size.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public sealed class SystemInfo
    {
        /// <summary>
        /// A fixed text here; Unity reports the device's own model.
        /// </summary>
        public static string deviceModel { get { return "Stand-in device"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public sealed class Input
    {
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static bool touchPressed, touching;

        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>
        /// At most one touch here, and only in the frame after Touch(); Unity counts every finger
        /// on the screen.
        /// </summary>
        public static int touchCount { get { return touching ? 1 : 0; } }
        /// <summary>
        /// True only in the frame a key was pressed; Unity's anyKey stays true while any key or
        /// mouse button is held.
        /// </summary>
        public static bool anyKey { get { return down.Count > 0; } }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        internal static void Press(KeyCode key) { pressed.Add(key); }

        internal static void Touch() { touchPressed = true; }

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
            touching = touchPressed;
            touchPressed = false;
        }

        internal static void EndFrame() { down.Clear(); touching = false; }

        internal static void Reset()
        {
            pressed.Clear();
            down.Clear();
            touchPressed = touching = false;
        }
    }

    /// <summary>Writes to the console (standard error, so the host's screen output stays clean) and raises
    /// Application.logMessageReceived.</summary>
    public static class Debug
    {
        /// <summary>
        /// Settable here; in Unity it is read-only and fixed by the build.
        /// </summary>
        public static bool isDebugBuild { get; set; } = true;

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }

        public static void LogException(Exception exception)
        {
            string condition = exception.GetType().Name + ": " + exception.Message;
            Console.Error.WriteLine("[Exception] " + exception);
            Application.RaiseLog(condition, exception.StackTrace ?? "", LogType.Exception);
        }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            // The trace starts at the caller of Debug, as Unity's does.
            string stackTrace = type == LogType.Log ? "" : new System.Diagnostics.StackTrace(2, true).ToString();
            Console.Error.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
            Application.RaiseLog(text, stackTrace, type);
        }
    }

    /// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, object>();
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) ? Convert.ToString(v) : defaultValue; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        /// <summary>
        /// A value stored under another type is converted here, and throws if it can't be; Unity
        /// returns the default for a key stored as another type.
        /// </summary>
        public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) ? Convert.ToInt32(v) : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) ? Convert.ToSingle(v) : defaultValue; }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        internal static void Reset() { values = null; }
    }
}
