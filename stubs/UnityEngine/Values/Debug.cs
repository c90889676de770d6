// Stand-in for UnityEngine.Debug and LogType (Unity engine, not rebuilt): messages go to standard error,
// warnings and errors prefixed.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Unity also has Assert = 1.
    /// </summary>
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        /// <summary>Where messages go (standard error); the host or tests may point it elsewhere.</summary>
        internal static TextWriter Output = Console.Error;

        private static readonly object Gate = new object();

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        /// <summary>
        /// The context object is ignored; Unity uses it to select the object when the message is
        /// clicked in the console.
        /// </summary>
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        private static void Write(LogType type, object message)
        {
            string text;
            if (message is Exception e)
            {
                text = e.GetType().FullName + ": " + e.Message + (e.StackTrace != null ? Environment.NewLine + e.StackTrace : "");
            }
            else if (message is Object o) text = Object.IsNull(o) ? "Null" : o.ToString();
            else text = message?.ToString() ?? "Null";
            string prefix = type switch
            {
                LogType.Warning => "Warning: ",
                LogType.Error => "Error: ",
                LogType.Exception => "Exception: ",
                _ => ""
            };
            lock (Gate)
            {
                Output.WriteLine(prefix + text);
                Output.Flush();
            }
        }
    }
}
