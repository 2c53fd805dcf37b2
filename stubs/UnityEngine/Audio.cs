// Stands in for Unity audio: AudioClip (a length, 1 s unless set), AudioSource (plays nothing; its time runs
// on game time from Play, over the clip's length) and Microphone (a clip of the length asked for).
namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21 }

    public sealed class AudioClip : Object
    {
        // Stand-in API: a placeholder clip with a name and a length in seconds.
        public AudioClip(string name = "", float length = 1f) { this.name = name; this.length = length; }
        public float length { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        double startedAt = -1;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float time
        {
            get => startedAt < 0 ? 0 : (float)(Player.unscaledTime - startedAt) % (clip != null && clip.length > 0 ? clip.length : 1f);
            set { if (startedAt >= 0) startedAt = Player.unscaledTime - value; }
        }
        public void Play() { startedAt = Player.unscaledTime; }
        public void Stop() { startedAt = -1; }
    }

    public static class Microphone
    {
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency) => new AudioClip("Microphone", lengthSec);
    }
}
