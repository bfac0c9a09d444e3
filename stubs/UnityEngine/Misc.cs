// Stand-in for UnityEngine's Time, PlayerPrefs, Application, Debug, Input, KeyCode and Screen (Unity engine is not available here): simulated clock, prefs file, console output, host-fed input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)(EngineCore.inFixed ? EngineCore.fixedTime : EngineCore.time);
        public static float deltaTime => EngineCore.inFixed ? EngineCore.fixedDeltaTime : (float)EngineCore.deltaTime;
        public static float unscaledTime => (float)EngineCore.unscaledTime;
        /// <summary>
        /// Fixed at 1/60 of a second here, whatever the real frame interval or time scale; Unity
        /// reports the measured unscaled duration of the last frame.
        /// </summary>
        public static float unscaledDeltaTime => 1 / 60f;
        public static float timeScale { get { return EngineCore.timeScale; } set { EngineCore.timeScale = value; } }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> s_Data;
        static string FilePath => Path.Combine(EngineHost.DataPath, "PlayerPrefs.json");
        static Dictionary<string, string[]> Data
        {
            get
            {
                if (s_Data == null)
                    s_Data = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) : new Dictionary<string, string[]>();
                return s_Data;
            }
        }
        internal static void Reload() => s_Data = null;
        static string Get(string key, string type) => Data.TryGetValue(key, out var v) && v[0] == type ? v[1] : null;
        /// <summary>
        /// Every Set rewrites the JSON file at once, whereas Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        static void Set(string key, string type, string value) { Data[key] = new[] { type, value }; Save(); }

        public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "string", value ?? "");
        public static int GetInt(string key, int defaultValue = 0) { var s = Get(key, "int"); return s == null ? defaultValue : int.Parse(s, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key, float defaultValue = 0) { var s = Get(key, "float"); return s == null ? defaultValue : float.Parse(s, CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") => Get(key, "string") ?? defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteAll() { Data.Clear(); Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(EngineHost.DataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }
    }

    public enum SystemLanguage { English = 10 }

    public static class Application
    {
        public static string persistentDataPath { get { Directory.CreateDirectory(EngineHost.DataPath); return EngineHost.DataPath; } }
        public static bool isPlaying => !EngineHost.EditMode;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Only prints a line and keeps running; Unity's Quit ends the player.
        /// </summary>
        public static void Quit() => Console.Out.WriteLine("Application.Quit()");
    }

    public static class Debug
    {
        static string Text(object message) => message == null ? "Null" : message.ToString();
        public static void Log(object message) => Console.Out.WriteLine(Text(message));
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + Text(message));
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + Text(message));
        public static void LogException(Exception exception) =>
            Console.Out.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message + " " + (exception.StackTrace ?? "").Split('\n')[0].Trim());
        /// <summary>
        /// Empty body: nothing is drawn, while Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed values here; Unity reports the actual display size and dpi.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static float dpi => 320;
    }

    public static class Input
    {
        static readonly bool[] s_Held = new bool[3], s_DownNext = new bool[3], s_UpNext = new bool[3], s_Down = new bool[3], s_Up = new bool[3];
        static readonly HashSet<KeyCode> s_KeysNext = new HashSet<KeyCode>(), s_Keys = new HashSet<KeyCode>();

        public static bool GetMouseButton(int button) => s_Held[button];
        public static bool GetMouseButtonDown(int button) => s_Down[button];
        public static bool GetMouseButtonUp(int button) => s_Up[button];
        public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key);
        public static bool GetKeyDown(string name) => GetKeyDown(Enum.TryParse(name, true, out KeyCode k) ? k : KeyCode.None);

        internal static void SetMouseButton(int button, bool down)
        {
            if (s_Held[button] == down) return;
            s_Held[button] = down;
            if (down) s_DownNext[button] = true; else s_UpNext[button] = true;
        }
        internal static void PressKey(KeyCode key) => s_KeysNext.Add(key);
        internal static void NextFrame()
        {
            for (int i = 0; i < 3; i++) { s_Down[i] = s_DownNext[i]; s_Up[i] = s_UpNext[i]; s_DownNext[i] = s_UpNext[i] = false; }
            s_Keys.Clear(); s_Keys.UnionWith(s_KeysNext); s_KeysNext.Clear();
        }
        internal static void Clear() { for (int i = 0; i < 3; i++) s_Held[i] = s_DownNext[i] = s_UpNext[i] = s_Down[i] = s_Up[i] = false; s_Keys.Clear(); s_KeysNext.Clear(); }
    }

    public enum KeyCode { None = 0, Space = 32 }
}
