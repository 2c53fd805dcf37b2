// Stands in for UnityEngine.Time: a fixed step of 1/30 s a frame (Player.frameTime); real time follows the same clock.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        public static float timeScale { get => scale; set => scale = value < 0 ? 0 : value; }
        public static float deltaTime => Player.frameTime * scale;
        public static float fixedDeltaTime { get; set; } = Player.frameTime;
        public static float time => (float)Player.scaledTime;
        public static float realtimeSinceStartup => (float)Player.unscaledTime;
        public static int frameCount => Player.frame;
    }
}
