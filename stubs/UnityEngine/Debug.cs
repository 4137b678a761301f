// Stand-in for Unity's Debug (UnityEngine): logs to the console and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }

        // Host: whether logs are echoed to the console (Log and Warning to stdout, the rest to stderr, with a prefix).
        public static bool HostEcho = true;

        public static void LogException(Exception exception)
        {
            if (HostEcho)
                Console.Error.WriteLine("[Exception] " + exception);
            Application.RaiseLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }

        private static void Write(LogType type, object message)
        {
            string text = message != null ? message.ToString() : "Null";
            if (HostEcho)
            {
                if (type == LogType.Log || type == LogType.Warning)
                    Console.Out.WriteLine("[" + type + "] " + text);
                else
                    Console.Error.WriteLine("[" + type + "] " + text);
            }
            Application.RaiseLog(text, "", type);
        }
    }
}
