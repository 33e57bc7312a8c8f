// Stand-in for the Unity engine (UnityEngine): Debug, Time and Application (log lines on stdout, frame time, data folder).
using System;
using System.IO;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Log,
        Exception
    }

    public static class Debug
    {
        static readonly object gate = new object();

        /// <summary>
        /// Unity hands a log callback the call's stack trace; here Log and LogError pass none.
        /// </summary>
        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null", "");
        public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null", "");

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message, exception.StackTrace ?? "");
        }

        // One line per message on stdout (any thread); errors and exceptions also go to EngineHost.Error.
        static void Write(LogType type, string message, string stackTrace)
        {
            lock (gate)
            {
                string text = type == LogType.Exception ? message + " " + stackTrace.Trim() : message;
                Console.Out.WriteLine("[" + type.ToString().ToLowerInvariant() + "] " + text.Replace("\r", "").Replace("\n", " | "));
                Console.Out.Flush();
                Application.LogCallback cb = Application.logCallback;
                if (cb != null)
                {
                    try
                    {
                        cb(message, stackTrace, type);
                    }
                    catch
                    {
                    }
                }
                if (type != LogType.Log)
                    EngineHost.RaiseError(text);
            }
        }
    }

    public static class Time
    {
        static double now;
        static float delta;

        internal static double timeD => now;

        public static float time => (float)now;
        public static float deltaTime => delta;
        /// <summary>
        /// Unity's realtimeSinceStartup is wall-clock time. Here it is the same frame-stepped clock
        /// as time, so it stands still between Advance calls.
        /// </summary>
        public static float realtimeSinceStartup => (float)now;
        public static int frameCount { get; private set; }

        internal static void Advance(float frame)
        {
            frameCount++;
            delta = frame;
            now += frame;
        }

        internal static void ResetTime()
        {
            now = 0;
            delta = 0;
            frameCount = 0;
        }
    }

    public enum RuntimePlatform
    {
        OSXWebPlayer = 3,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        WebGLPlayer = 17
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static volatile LogCallback logCallback;
        static string dataFolder;

        // The code is the Android build: WeChat, pay and clipboard go through AndroidJavaObject.
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isMobilePlatform => true;
        public static bool isPlaying => true;

        public static string persistentDataPath
        {
            get
            {
                // Unity uses a fixed per-app folder. The default here is a new temp folder for
                // each process, so files saved in one run are not found by the next unless
                // SetDataFolder is called first.
                if (dataFolder == null)
                    SetDataFolder(Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId));
                return dataFolder;
            }
        }

        public static string streamingAssetsPath
        {
            get
            {
                string p = Path.Combine(persistentDataPath, "StreamingAssets");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        internal static void SetDataFolder(string dir)
        {
            dir = Path.GetFullPath(dir);
            Directory.CreateDirectory(dir);
            dataFolder = dir;
            PlayerPrefs.Load(Path.Combine(dir, "playerprefs.json"));
        }

        internal static void ClearLogCallback()
        {
            logCallback = null;
        }

        [Obsolete("Use Application.logMessageReceived")]
        public static void RegisterLogCallback(LogCallback handler)
        {
            logCallback = handler;
        }

        public static void OpenURL(string url)
        {
            // Unity opens the link in a browser; here it is only logged.
            Debug.Log("Application.OpenURL " + url);
        }

        public static void ExternalCall(string functionName, params object[] args)
        {
            Debug.Log("Application.ExternalCall " + functionName + "(" + string.Join(", ", args) + ")");
        }
    }
}
