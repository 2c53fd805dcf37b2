// Stands in for UnityEngine.Debug: every log goes to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void W(string kind, object m) => Console.WriteLine(kind + (m == null ? "Null" : m.ToString()));
        public static void Log(object message) => W("", message);
        public static void LogWarning(object message) => W("[Warning] ", message);
        public static void LogError(object message) => W("[Error] ", message);
        public static void LogErrorFormat(string format, params object[] args) => W("[Error] ", string.Format(format, args));
        public static void LogException(Exception exception) => W("[Exception] ", exception);
    }
}
