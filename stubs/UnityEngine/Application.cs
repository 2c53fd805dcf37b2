// Stands in for UnityEngine.Application, Screen, SystemInfo, Resources and TextAsset.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string dataDir;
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
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static int targetFrameRate { get; set; } = -1;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isFocused => true;
        public static string version => "1.0.0";
        public static event Action quitting;
        public static void Quit() => Quit(0);
        public static void Quit(int exitCode)
        {
            Player.quit = true;
            if (Environment.CurrentManagedThreadId != Player.mainThread) return;   // e.g. a watchdog timer thread
            try { quitting?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
        }
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public enum OperatingSystemFamily { Other = 0, MacOSX = 1, Windows = 2, Linux = 3 }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static Rect safeArea => new Rect(0, 0, width, height);
    }

    public static class SystemInfo
    {
        public static OperatingSystemFamily operatingSystemFamily => OperatingSystemFamily.Linux;
        public static string operatingSystem => Environment.OSVersion.ToString();
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text ?? ""; }
        public string text => content;
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(content);
        public override string ToString() => content;
    }

    public static class Resources
    {
        // No Resources folder is shipped: loads find nothing, as Unity does for a missing path.
        public static T Load<T>(string path) where T : Object => null;
        public static Object Load(string path) => null;
        public static Object Load(string path, Type type) => null;
        public static T[] LoadAll<T>(string path) where T : Object => new T[0];
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(true);
    }
}
