// Stands in for UnityEngine.Application, Screen, Resources and TextAsset.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string dataDir;
        /// <summary>
        /// Unlike Unity, which gives a fixed folder for each application, this makes a new
        /// temporary folder for every process, so saved files do not carry over between runs.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataDir == null)
                {
                    dataDir = Path.Combine(Path.GetTempPath(), "program-run-" + Environment.ProcessId + "-" + Guid.NewGuid().ToString("N").Substring(0, 8));
                    Directory.CreateDirectory(dataDir);
                }
                return dataDir;
            }
        }
        public static int targetFrameRate { get; set; } = -1;
        public static event Action quitting;
        public static void Quit() => Quit(0);
        public static void Quit(int exitCode)
        {
            Player.quit = true;
            if (Environment.CurrentManagedThreadId != Player.mainThread) return;   // e.g. a watchdog timer thread
            try { quitting?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text ?? ""; }
        public string text => content;
        public override string ToString() => content;
    }

    public static class Resources
    {
        // No Resources folder is shipped: loads find nothing, as Unity does for a missing path.
        public static T Load<T>(string path) where T : Object => null;
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(true);
    }
}
