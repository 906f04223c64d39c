// Stand-in for the Unity engine: application, time, input, saved prefs and resources.
// Not Unity's code; only the members the game's scripts call. Input is what host/ sets each frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The scene is swapped at the end of the frame; an unknown name is refused.</summary>
        public static void LoadLevel(string name)
        {
            if (Engine.Scenes.ContainsKey(name)) Engine.pendingLevel = name;
            else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
        }
        public static string loadedLevelName { get { return Engine.loadedLevel; } }
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Time
    {
        static float s_TimeScale = 1f;
        /// <summary>The frame's time times timeScale; inside FixedUpdate, the fixed step.</summary>
        public static float deltaTime { get { return Engine.inFixedStep ? fixedDeltaTime : Engine.FrameTime * s_TimeScale; } }
        /// <summary>
        /// Fixed at 0.02 with no setter in this stub, whereas in Unity 0.02 is only the default and
        /// fixedDeltaTime can be set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static Touch[] touches { get { return Engine.Touches.ToArray(); } }
        public static int touchCount { get { return Engine.Touches.Count; } }
        public static Touch GetTouch(int index) { return Engine.Touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return Engine.KeysDown.Contains(key); }
        public static float GetAxis(string axisName) { float v; return Engine.Axes.TryGetValue(axisName, out v) ? v : 0f; }
        public static Vector3 acceleration { get { return Engine.Acceleration; } }
    }

    /// <summary>Kept in the file that host/ names (in memory when none is named).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;
        static string s_LoadedFrom;
        internal static bool dirty;

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null || s_LoadedFrom != Engine.PrefsPath)
                {
                    s_Values = new Dictionary<string, string>();
                    s_LoadedFrom = Engine.PrefsPath;
                    if (s_LoadedFrom != null && File.Exists(s_LoadedFrom))
                        foreach (string line in File.ReadAllLines(s_LoadedFrom))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) s_Values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                }
                return s_Values;
            }
        }

        static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }
        static void Set(string key, string value) { Values[key] = value; dirty = true; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key);
            int i;
            return v != null && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : defaultValue;
        }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string v = Get(key);
            float f;
            return v != null && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : defaultValue;
        }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void DeleteAll() { Values.Clear(); dirty = true; }

        public static void Save()
        {
            if (Engine.PrefsPath != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Engine.PrefsPath)));
                List<string> lines = new List<string>();
                foreach (KeyValuePair<string, string> kv in Values) lines.Add(kv.Key + "\t" + kv.Value);
                File.WriteAllLines(Engine.PrefsPath, lines);
            }
            dirty = false;
        }

        internal static IEnumerable<KeyValuePair<string, string>> All { get { return Values; } }
        internal static void Forget() { s_Values = null; dirty = false; }
    }

    /// <summary>Done one frame after it was asked for.</summary>
    public class AsyncOperation
    {
        internal int doneFrame = Engine.FrameCount + 1;
        public bool isDone { get { return Engine.FrameCount >= doneFrame; } }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            Object asset;
            return Engine.resources.TryGetValue(path, out asset) ? asset : null;
        }
        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { asset = Load(path) }; }
        /// <summary>
        /// The type argument is ignored here, whereas Unity loads only an asset at that path that
        /// is of the given type.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) { return LoadAsync(path); }
        /// <summary>
        /// Unloads nothing in this stub and only returns an operation that finishes next frame,
        /// whereas Unity frees assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}
