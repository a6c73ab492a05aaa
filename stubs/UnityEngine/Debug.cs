// Stand-in for the Unity engine: Debug, whose lines reach Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>
        /// Always true, unlike Unity, where a release build gives false.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static bool developerConsoleVisible { get; set; }

        static void Send(LogType type, object message, string stack = "")
        {
            Application.Report(message == null ? "Null" : message.ToString(), stack, type);
        }

        public static void Log(object message) { Send(LogType.Log, message); }
        public static void Log(object message, Object context) { Send(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Send(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Send(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Send(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Send(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Send(LogType.Error, message); }
        public static void LogError(object message, Object context) { Send(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Send(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { Send(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void Assert(bool condition) { if (!condition) Send(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Send(LogType.Assert, message); }
        /// <summary>
        /// The draw calls do nothing, unlike Unity, which draws the lines in the editor's views.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
        /// <summary>
        /// Does nothing, unlike Unity, which pauses the editor.
        /// </summary>
        public static void Break() { }
    }
}
