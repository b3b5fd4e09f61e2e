// Stand-in for UnityEngine.Debug: writes to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool Quiet { get; set; }

        public static void Log(object message) => Write("", message);
        /// <summary>
        /// The context is ignored here; Unity uses it to highlight that object in the Editor.
        /// </summary>
        public static void Log(object message, Object context) => Write("", message);
        public static void LogError(object message) => Write("error: ", message);
        public static void LogError(object message, Object context) => Write("error: ", message);
        public static void LogException(Exception exception) => Write("exception: ", exception);
        public static void LogException(Exception exception, Object context) => Write("exception: ", exception);

        private static void Write(string level, object message)
        {
            if (!Quiet) Console.Error.WriteLine("[log] " + level + message);
        }
    }
}
