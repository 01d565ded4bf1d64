// Stand-in for the Unity engine: time, input, screen, application, log, GUI labels and scene loading.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameTime = 0.02f;
        static float scale = 1f;
        public static float timeScale { get { return scale; } set { scale = Mathf.Max(0f, value); } }
        /// <summary>
        /// Every frame lasts exactly 0.02 s of unscaled time, unlike Unity, where the frame time is
        /// measured.
        /// </summary>
        public static float deltaTime { get { return inFixedStep ? FrameTime : FrameTime * scale; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        /// <summary>
        /// Read-only and fixed at 0.02 s here; Unity's fixedDeltaTime can be set.
        /// </summary>
        public static float fixedDeltaTime { get { return FrameTime; } }
        internal static float fixedDue;
        internal static bool inFixedStep;
        public static float unscaledDeltaTime { get { return FrameTime; } }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; internal set; }
        internal static void Reset() { scale = 1f; time = unscaledTime = timeSinceLevelLoad = fixedDue = 0f; frameCount = 0; }
    }

    public enum KeyCode { None, Return, Escape, Space, R }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Vector3 gravity { get; set; }
        public Vector3 rotationRate { get; set; }
        public Vector3 rotationRateUnbiased { get; set; }
        public Vector3 userAcceleration { get; set; }
    }

    public static class Input
    {
        internal static Dictionary<KeyCode, int> keys = new Dictionary<KeyCode, int>();
        internal static Dictionary<int, int> mouse = new Dictionary<int, int>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static Touch[] touchList = new Touch[0];
        public static Gyroscope gyro { get; internal set; } = new Gyroscope();

        public static bool GetKey(KeyCode k) { return keys.ContainsKey(k); }
        public static bool GetMouseButton(int b) { return mouse.ContainsKey(b); }
        /// <summary>
        /// An axis that was never set reads 0 here; Unity throws for an axis name missing from the
        /// Input Manager.
        /// </summary>
        public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch GetTouch(int i) { return touchList[i]; }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        internal static void Reset() { keys.Clear(); mouse.Clear(); axes.Clear(); touchList = new Touch[0]; gyro = new Gyroscope(); }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class Application
    {
        /// <summary>
        /// Settable here and defaulting to the temp folder; in Unity it is read-only.
        /// </summary>
        public static string persistentDataPath { get; set; } = System.IO.Path.GetTempPath();
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "Company";
        internal static List<string> openedURLs = new List<string>();
        internal static bool quitRequested;
        /// <summary>
        /// Only records the URL and logs it; nothing is opened.
        /// </summary>
        public static void OpenURL(string url) { openedURLs.Add(url); Debug.Log("OpenURL: " + url); }
        /// <summary>
        /// Only sets a flag for the host; the process keeps running.
        /// </summary>
        public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        internal static bool toConsole = true;
        internal static List<string> messages = new List<string>();
        static void Write(LogType type, object message)
        {
            string line = (type == LogType.Log ? "" : type + ": ") + message;
            messages.Add(line);
            if (messages.Count > 2000) messages.RemoveRange(0, 1000);
            if (toConsole) Console.WriteLine(line);
        }
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception e) { Write(LogType.Exception, e); }
    }

    public class GUIStyleState { public Color textColor; }
    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        internal static List<string> labels = new List<string>();
        /// <summary>
        /// Only records the text; nothing is drawn, and position and style are ignored.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { labels.Add(text); }
        public static void Label(Rect position, string text) { labels.Add(text); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static int active = -1;
        internal static int? pending;

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = active, name = active >= 0 ? scenes[active].name : "" };
        }
        public static void LoadScene(int index)
        {
            if (index < 0 || index >= scenes.Count) { Debug.LogError("Scene " + index + " couldn't be loaded: not in the build"); return; }
            pending = index;
        }
        public static void LoadScene(string name)
        {
            int index = scenes.FindIndex(s => s.name == name);
            if (index < 0) { Debug.LogError("Scene '" + name + "' couldn't be loaded: not in the build"); return; }
            pending = index;
        }
    }
}
