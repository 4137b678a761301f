// Stand-in for Unity's Application (UnityEngine): paths, platform and the log event; the host sets the paths.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static string s_persistentDataPath;
        private static string s_dataPath;

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;

        public static bool isPlaying { get; set; } = true;
        public static bool isQuitting { get; internal set; }

        // Set by Quit(); the engine loop quits at the end of the frame.
        public static bool quitRequested { get; private set; }
        /// <summary>
        /// These keep fixed values until the host sets them, where Unity reports the running
        /// device's platform, language and network.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;
        public static string identifier { get; set; } = "com.example.program";
        public static string version { get; set; } = "1.0.0";

        public static string dataPath
        {
            get { return s_dataPath ?? (s_dataPath = Path.Combine(Directory.GetCurrentDirectory(), "Assets")); }
            set { s_dataPath = value; }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static string persistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null)
                {
                    // Unity's persistentDataPath is read-only and per app; here it defaults to a
                    // folder under the temp path.
                    s_persistentDataPath = Path.Combine(Path.GetTempPath(), "program-persistent");
                    Directory.CreateDirectory(s_persistentDataPath);
                }
                return s_persistentDataPath;
            }
            set
            {
                s_persistentDataPath = value;
                if (value != null)
                    Directory.CreateDirectory(value);
                PlayerPrefs.Reload();
            }
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        public static void OpenURL(string url)
        {
            // Only logs the address; Unity hands it to the system to open.
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            quitRequested = true;
        }

        internal static void RaiseQuitting()
        {
            quitting?.Invoke();
        }

        internal static void ResetForHost()
        {
            isQuitting = false;
            quitRequested = false;
            logMessageReceived = null;
            logMessageReceivedThreaded = null;
            quitting = null;
        }
    }
}
