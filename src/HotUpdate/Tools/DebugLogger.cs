/*
 * Writes messages to the Unity console at log, warning or error level, but only while isDebugMode
 * is true; otherwise every call does nothing.
 */
using UnityEngine;

namespace HotUpdate.Tools
{
    public class DebugLogger
    {
        /// <summary>
        /// Read once from DebugConfig when the class is first used; since the field is public, code
        /// can change it at runtime.
        /// </summary>
        public static bool isDebugMode = DebugConfig.isDebug();

        public static void Log(string message) {
            // 只有调试模式时才打印
            if (isDebugMode)
            {
                Debug.Log(message);
            }
        }

        public static void LogWarning(string message) {
            // 只有调试模式时才打印
            if (isDebugMode)
            {
                Debug.LogWarning(message);
            }
        }

        public static void LogError(string message) {
            // 只有调试模式时才打印
            if (isDebugMode)
            {
                Debug.LogError(message);
            }
        }
    }
}
