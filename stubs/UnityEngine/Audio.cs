// Stands in for Unity audio: AudioClip (a length, 1 s unless set) and AudioSource (plays nothing; isPlaying
// is true for the clip's length of game time unless looping).
namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21 }

    public sealed class AudioClip : Object
    {
        // Stand-in API: a placeholder clip with a name and a length in seconds.
        public AudioClip(string name = "", float length = 1f) { this.name = name; this.length = length; }
        public float length { get; set; }
        public int frequency { get; set; } = 44100;
        public int channels { get; set; } = 1;
        public int samples => (int)(length * frequency);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip(name, frequency > 0 ? (float)lengthSamples / frequency : 1f) { channels = channels, frequency = frequency };
        public bool GetData(float[] data, int offsetSamples) => true;
    }

    public sealed class AudioSource : Behaviour
    {
        double startedAt = -1;
        bool paused;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public int priority { get; set; } = 128;
        public float time
        {
            get => startedAt < 0 ? 0 : (float)(Player.unscaledTime - startedAt) % (clip != null && clip.length > 0 ? clip.length : 1f);
            set { if (startedAt >= 0) startedAt = Player.unscaledTime - value; }
        }
        public bool isPlaying => startedAt >= 0 && !paused && clip != null && (loop || Player.unscaledTime - startedAt < clip.length - 1e-6);
        public void Play() { startedAt = Player.unscaledTime; paused = false; }
        public void Play(ulong delay) => Play();
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public void Stop() { startedAt = -1; paused = false; }
        public void Pause() => paused = true;
    }

    public static class Microphone
    {
        public static string[] devices => new string[0];
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency) => new AudioClip("Microphone", lengthSec);
        public static void End(string deviceName) { }
    }
}
