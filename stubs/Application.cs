// Stand-in for Unity's Application, PlayerPrefs (kept in a file), Resources, Screen, Input, Debug and Time.
// Plain C#, headless. Not Unity.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { Return, Escape }

    public static class Application
    {
        public static string loadedLevelName = "";
        public static void LoadLevel(string name) => Engine.pendingLevel = name;
        /// <summary>
        /// Only logs a line here, whereas Unity's Quit closes the running player.
        /// </summary>
        public static void Quit() => Debug.Log("Application.Quit");
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.PrefabNamed(path);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1024 by 768 here; Unity reports the real window size.
        /// </summary>
        public static int width => 1024;
        public static int height => 768;
        public static Resolution currentResolution => new Resolution { width = width, height = height };
    }

    public static class Time
    {
        /// <summary>
        /// Each frame is exactly 0.02 seconds here, unlike Unity's measured frame time.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static float time => Engine.frame * 0.02f;
        public static float fixedTime => time;
        public static float realtimeSinceStartup => time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception e) => LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public static class Input
    {
        internal static readonly HashSet<string> held = new HashSet<string>();
        static HashSet<string> before = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        public static Vector3 mousePosition;

        internal static void Reset() { held.Clear(); before.Clear(); down.Clear(); up.Clear(); mousePosition = Vector3.zero; }

        internal static void NextFrame()
        {
            down = new HashSet<string>(held.Except(before));
            up = new HashSet<string>(before.Except(held));
            before = new HashSet<string>(held);
        }

        internal static IEnumerable<string> Pressed => down;
        static string Name(KeyCode key) => key.ToString().ToLowerInvariant();
        /// <summary>
        /// An unknown key name just reads false here, whereas Unity throws an ArgumentException.
        /// </summary>
        public static bool GetKey(string name) => held.Contains(name);
        public static bool GetKeyDown(string name) => down.Contains(name);
        public static bool GetKeyUp(string name) => up.Contains(name);
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(Name(key));
        public static bool GetMouseButtonDown(int button) => GetKeyDown("mouse " + button);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Prefs live in this text file in the working folder, not in Unity's per-platform store.
        /// </summary>
        const string File = "PlayerPrefs.txt";
        static Dictionary<string, object> values;

        internal static void Reset() => values = new Dictionary<string, object>();

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (System.IO.File.Exists(File))
                    foreach (var line in System.IO.File.ReadAllLines(File).Select(l => l.Split('\t')).Where(l => l.Length == 3))
                        values[line[1]] = line[0] == "i" ? int.Parse(line[2]) : line[0] == "f" ? float.Parse(line[2], CultureInfo.InvariantCulture) : (object)line[2];
                return values;
            }
        }

        static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;

        public static void Save() =>
            System.IO.File.WriteAllLines(File, Values.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + p.Key + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
    }
}
