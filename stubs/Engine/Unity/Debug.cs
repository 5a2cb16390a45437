// Stand-in for UnityEngine.Debug (Unity engine), written from the app's calls: one line per message on Console.Out.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string prefix, object message)
        {
            Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }

        /// <summary>
        /// Prints the exception type, its message and only the first stack frame on one line, where
        /// Unity logs the full stack trace.
        /// </summary>
        public static void LogException(Exception exception)
        {
            string at = "";
            if (exception.StackTrace != null)
            {
                string first = exception.StackTrace.Split('\n')[0].Trim();
                if (first.Length > 0) at = " (" + first + ")";
            }
            Write("Exception: ", exception.GetType().FullName + ": " + exception.Message.Replace('\n', ' ') + at);
        }
    }
}
