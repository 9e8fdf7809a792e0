// Stand-in for UnityEngine.Application: the player's paths and platform; the data folder comes from GAME_DATA_DIR.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static readonly Dictionary<LogType, StackTraceLogType> stackTraceLogTypes_ = new Dictionary<LogType, StackTraceLogType>();

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        /// Raised by Quit; the start program ends its frame loop on it.
        public static event Action quitting;

        /// <summary>
        /// These values are fixed here, where Unity reads the version, identifier, platform and
        /// reachability from the player and the device.
        /// </summary>
        public static string version { get { return "1.0.0"; } }
        public static string identifier { get { return "com.game.client"; } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate { get; set; } = -1;

        /// The folder named by GAME_DATA_DIR (default ./userdata), created on demand.
        public static string persistentDataPath { get { return Folder(""); } }
        public static string temporaryCachePath { get { return Folder("cache"); } }
        public static string streamingAssetsPath { get { return Folder("StreamingAssets"); } }
        static string Folder(string name)
        {
            var root = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            var path = Path.GetFullPath(Path.Combine(string.IsNullOrEmpty(root) ? "userdata" : root, name));
            Directory.CreateDirectory(path);
            return path.TrimEnd(Path.DirectorySeparatorChar);
        }

        public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        /// <summary>
        /// The build index is passed on as a scene name here, where Unity loads the scene at that
        /// index in the build.
        /// </summary>
        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index.ToString()); }

        public static void Quit() { quitting?.Invoke(); }
        /// <summary>
        /// This only logs the URL, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        public static StackTraceLogType GetStackTraceLogType(LogType logType)
        {
            return stackTraceLogTypes_.TryGetValue(logType, out var value) ? value : StackTraceLogType.ScriptOnly;
        }
        public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType) { stackTraceLogTypes_[logType] = stackTraceType; }

        internal static void Report(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, GetStackTraceLogType(type) == StackTraceLogType.None ? "" : stackTrace, type);
        }
    }
}
