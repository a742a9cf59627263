// Stand-in for Unity 4's runtime services (UnityEngine): Time, Input, Screen, Application, PlayerPrefs, Debug and the device readings the host sets.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Advance(float dt)
        {
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
            frameCount++;
        }
        internal static void Reset() { timeScale = 1; deltaTime = time = realtimeSinceStartup = 0; frameCount = 0; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

    public struct LocationInfo
    {
        public float latitude { get; set; }
        public float longitude { get; set; }
    }

    // The host sets status and lastData as the device would.
    public class LocationService
    {
        public LocationServiceStatus status { get; set; }
        public LocationInfo lastData { get; set; }
        public void Start() { if (status == LocationServiceStatus.Stopped) status = LocationServiceStatus.Initializing; }
    }

    public class Compass
    {
        public bool enabled { get; set; }
        public float trueHeading { get; set; }
        public Vector3 rawVector { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get; set; }
    }

    // Device input, set by the host; button and mouse edges hold in the first frame after a change.
    public static class Input
    {
        static HashSet<string> s_Held = new HashSet<string>(), s_Last = new HashSet<string>();
        public static Vector3 mousePosition { get; set; }
        public static bool mousePresent { get; set; }
        public static bool simulateMouseWithTouches { get; set; }
        public static Touch[] touches { get; set; }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static Vector3 acceleration { get; set; }
        public static Compass compass { get; private set; }
        public static Gyroscope gyro { get; private set; }
        public static LocationService location { get; private set; }

        /// <summary>
        /// "Fire1" stands only for mouse button 0 here, while Unity reads it from the Input
        /// Manager, where by default a keyboard key also triggers it. Any other name is just a key
        /// in the held set, so a button that is not set up reads as not held, where Unity throws.
        /// </summary>
        static string Key(string button) { return button == "Fire1" ? "mouse 0" : button; }
        public static void SetButton(string button, bool down) { if (down) s_Held.Add(Key(button)); else s_Held.Remove(Key(button)); }
        public static void SetMouseButton(int button, bool down) { SetButton("mouse " + button, down); }
        public static bool GetButton(string button) { return s_Held.Contains(Key(button)); }
        public static bool GetButtonDown(string button) { return GetButton(button) && !s_Last.Contains(Key(button)); }
        public static bool GetButtonUp(string button) { return !GetButton(button) && s_Last.Contains(Key(button)); }
        public static bool GetMouseButton(int button) { return GetButton("mouse " + button); }
        public static bool GetMouseButtonDown(int button) { return GetButtonDown("mouse " + button); }
        public static bool GetMouseButtonUp(int button) { return GetButtonUp("mouse " + button); }

        internal static void EndFrame() { s_Last = new HashSet<string>(s_Held); }
        internal static void Reset()
        {
            s_Held.Clear(); s_Last.Clear();
            mousePosition = Vector3.zero; mousePresent = true; simulateMouseWithTouches = false;
            touches = new Touch[0]; acceleration = Vector3.zero;
            compass = new Compass(); gyro = new Gyroscope { attitude = Quaternion.identity }; location = new LocationService();
            SystemInfo.supportsGyroscope = SystemInfo.supportsAccelerometer = false;
        }
        static Input() { Reset(); }
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope { get; set; }
        public static bool supportsAccelerometer { get; set; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        public static int width { get; set; }
        public static int height { get; set; }
        public static int sleepTimeout { get; set; }
        internal static void Reset() { width = 1280; height = 720; sleepTimeout = SleepTimeout.SystemSetting; }
        static Screen() { Reset(); }
    }

    public class AsyncOperation : YieldInstruction { }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        internal static LogCallback s_LogCallback;
        public static void RegisterLogCallback(LogCallback handler) { s_LogCallback = handler; }

        /// <summary>
        /// This is always true here; Unity gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static string streamingAssetsPath { get; set; }
        static string s_PersistentDataPath;
        // The app's own folder, there from the start as on a device.
        public static string persistentDataPath { get { Directory.CreateDirectory(s_PersistentDataPath); return s_PersistentDataPath; } set { s_PersistentDataPath = value; } }
        // No scenes exist: a level load records the level's name.
        public static string loadedLevelName { get; private set; }
        public static AsyncOperation LoadLevelAsync(string levelName) { loadedLevelName = levelName; return new AsyncOperation(); }
        // The URL the app last opened.
        public static string openedURL { get; private set; }
        public static void OpenURL(string url) { openedURL = url; }

        internal static void Reset()
        {
            s_LogCallback = null;
            loadedLevelName = "";
            openedURL = null;
            string root = Path.Combine(Path.GetTempPath(), "unity-standin");
            streamingAssetsPath = Path.Combine(root, "StreamingAssets");
            persistentDataPath = Path.Combine(root, "Persistent");
            PlayerPrefs.s_Values.Clear();
        }
        static Application() { Reset(); }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> s_Values = new Dictionary<string, string>();
        public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
        public static string GetString(string key) { string v; return s_Values.TryGetValue(key, out v) ? v : ""; }
        public static void SetString(string key, string value) { s_Values[key] = value; }
        /// <summary>
        /// This does nothing, so values stay only in memory and Application.Reset clears them;
        /// Unity writes them to disk.
        /// </summary>
        public static void Save() { }
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    public static class Handheld
    {
        // The path of the movie last played; no video is shown.
        public static string playedMovie { get; private set; }
        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { playedMovie = path; }
    }

    public static class Debug
    {
        static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
            // Logs, warnings and errors reach the callback with an empty stack trace here, where
            // Unity passes the call stack.
            if (Application.s_LogCallback != null) Application.s_LogCallback(text, "", type);
        }
        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }
        public static void LogException(Exception exception)
        {
            Console.WriteLine(exception);
            if (Application.s_LogCallback != null) Application.s_LogCallback(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
        }
        /// <summary>
        /// Nothing is drawn here; Unity draws these lines in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }

    public static class GUILayout
    {
        public static void Label(string text) { }
    }

    public static class Resources
    {
        public static void UnloadAsset(Object assetToUnload) { }
    }
}
