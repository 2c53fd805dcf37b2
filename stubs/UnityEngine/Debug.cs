// Stands in for UnityEngine.Debug: every log goes to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void W(string kind, object m) => Console.WriteLine(kind + (m == null ? "Null" : m.ToString()));
        public static void Log(object message) => W("", message);
        public static void Log(object message, Object context) => W("", message);
        public static void LogWarning(object message) => W("[Warning] ", message);
        public static void LogWarning(object message, Object context) => W("[Warning] ", message);
        public static void LogError(object message) => W("[Error] ", message);
        public static void LogError(object message, Object context) => W("[Error] ", message);
        public static void LogErrorFormat(string format, params object[] args) => W("[Error] ", string.Format(format, args));
        public static void LogException(Exception exception) => W("[Exception] ", exception);
        public static void LogException(Exception exception, Object context) => W("[Exception] ", exception);
        public static void Assert(bool condition) { if (!condition) W("[Assert] ", "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) W("[Assert] ", message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
}
