// Stand-in for the Unity engine, not Unity itself: randomness, time, saved preferences, the device,
// logging, the platform's URL handler, sprites, colours and animators, as src/ calls them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Random
    {
        const int Steps = 1 << 24;
        static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);

        /// <summary>
        /// max is left out.
        /// </summary>
        public static int Range(int min, int max) => max > min ? generator.Next(min, max) : min;

        /// <summary>
        /// Both ends are in.
        /// </summary>
        public static float Range(float min, float max) => min + (max - min) * generator.Next(0, Steps + 1) / Steps;
    }

    public static class Time
    {
        public static float deltaTime => Engine.FrameTime;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// Kept in playerprefs.json in the folder that the setting UNITY_DATA names (default: the current
    /// directory), written on each Set, so that a later start finds the profile.
    /// </summary>
    public static class PlayerPrefs
    {
        class Saved
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        internal static string Folder => Environment.GetEnvironmentVariable("UNITY_DATA") is string d && d != "" ? d : Directory.GetCurrentDirectory();
        static string FilePath => Path.Combine(Folder, "playerprefs.json");

        static Saved Load() => File.Exists(FilePath) ? JsonSerializer.Deserialize<Saved>(File.ReadAllText(FilePath)) : new Saved();

        static void Save(Saved saved)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(saved));
        }

        public static int GetInt(string key, int defaultValue = 0) => Load().ints.TryGetValue(key, out int v) ? v : defaultValue;

        public static string GetString(string key) => Load().strings.TryGetValue(key, out string v) ? v : "";

        public static void SetInt(string key, int value)
        {
            Saved saved = Load();
            saved.ints[key] = value;
            Save(saved);
        }

        public static void SetString(string key, string value)
        {
            Saved saved = Load();
            saved.strings[key] = value;
            Save(saved);
        }

        public static void DeleteAll() => Save(new Saved());
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Made once and kept in the UNITY_DATA folder, so each folder is one device.
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(PlayerPrefs.Folder, "device-id");
                if (!File.Exists(path))
                {
                    Directory.CreateDirectory(PlayerPrefs.Folder);
                    File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                }
                return File.ReadAllText(path).Trim();
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class Application
    {
        /// <summary>
        /// Stands for the platform handler.
        /// </summary>
        public static void OpenURL(string url) => Console.Out.WriteLine("Open URL: " + url);
    }

    public class ScriptableObject : Object
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    /// <summary>
    /// A named blank placeholder.
    /// </summary>
    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);

        public override string ToString() => string.Join(",", new[] { r, g, b, a }.Select(v => v.ToString("0.##", CultureInfo.InvariantCulture)));
    }

    /// <summary>
    /// Keeps the last state played and the bools set, so that the screen can show them.
    /// </summary>
    public class Animator : Component
    {
        internal string state;
        internal Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void Play(string stateName) => state = stateName;

        public void SetBool(string name, bool value) => bools[name] = value;
    }
}
