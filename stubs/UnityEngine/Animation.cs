// Stands in for Unity animation: Animator and Animation hold their parameters and the state played; nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
    }
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly HashSet<string> triggers = new HashSet<string>();
        string state;
        double stateStart;
        public float speed { get; set; } = 1;

        public static int StringToHash(string name) { unchecked { int h = 17; foreach (var c in name) h = h * 31 + c; return h; } }
        public void Play(string stateName) => Play(stateName, -1, 0);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0);
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; stateStart = Player.scaledTime; }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0) { state = stateNameHash.ToString(); stateStart = Player.scaledTime; }
        public void SetTrigger(string name) => triggers.Add(name);
        public void SetTrigger(int id) => triggers.Add(id.ToString());
        public void ResetTrigger(string name) => triggers.Remove(name);
        public void ResetTrigger(int id) => triggers.Remove(id.ToString());
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0;
        public void Rebind() { }
        public void Update(float deltaTime) { }
    }

    public sealed class AnimationState
    {
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1;
        public float time { get; set; }
        public float length => clip != null ? clip.length : 1f;
        public float normalizedTime { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public sealed class Animation : Behaviour, System.Collections.IEnumerable
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        double playingUntil = -1;
        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationState this[string name] => states.TryGetValue(name, out var s) ? s : (states[name] = new AnimationState { name = name });
        public bool isPlaying => Player.scaledTime < playingUntil;
        public bool Play() => Play(clip != null ? clip.name : "");
        public bool Play(string animation) { playingUntil = Player.scaledTime + this[animation].length; return true; }
        public void Stop() => playingUntil = -1;
        public void Stop(string name) => playingUntil = -1;
        public bool IsPlaying(string name) => isPlaying;
        public System.Collections.IEnumerator GetEnumerator() => states.Values.GetEnumerator();
    }
}
