// Stand-in for DOTween (DG.Tweening): tweens, tweeners and sequences that run on the simulated clock of
// UnityEngine.Player (advanced once a frame from Player.onFrame). Every ease is linear.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc,
        InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    /// <summary>A tween: delay, then loops of Duration each. Time is set with GoTo (total time, delay included).</summary>
    public abstract class Tween
    {
        public TweenCallback onUpdate, onStepComplete, onComplete, onKill, onStart;
        public float timeScale = 1f;
        public object id;
        public object target;

        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool autoKill = true;
        internal bool speedBased;
        internal bool isActive = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool started;
        internal bool inSequence;
        internal float position;        // total time, delay included
        internal int completedLoops;

        /// <summary>Called once when the delay is over, before onStart.</summary>
        internal virtual void Startup() { }
        /// <summary>Shows the state at time t (0..duration) of loop number loop.</summary>
        internal abstract void Render(int loop, float t);
        /// <summary>Called when a new loop begins.</summary>
        internal virtual void NewLoop(int loop) { }

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : delay + duration * loops;

        internal void GoTo(float t)
        {
            if (!isActive || isComplete) return;
            position = t;
            if (t < delay) return;
            if (!started)
            {
                started = true;
                Startup();
                DOTween.Call(onStart);
                if (!isActive) return;
            }
            float local = t - delay;
            int target;
            float inLoop;
            if (loops >= 0 && (duration <= 0f || local >= duration * loops))
            {
                target = loops;
                inLoop = duration;
            }
            else if (duration <= 0f)
            {
                target = completedLoops + 1;
                inLoop = 0f;
            }
            else
            {
                target = (int)(local / duration);
                inLoop = local - target * duration;
            }
            while (completedLoops < target)
            {
                Render(completedLoops, duration);
                completedLoops++;
                if (!isActive) return;
                if (loops >= 0 && completedLoops >= loops)
                {
                    DOTween.Call(onUpdate);
                    if (!isActive) return;
                    DOTween.Call(onStepComplete);
                    if (!isActive) return;
                    Finish();
                    return;
                }
                DOTween.Call(onStepComplete);
                if (!isActive) return;
                NewLoop(completedLoops);
            }
            Render(completedLoops, inLoop);
            if (!isActive) return;
            DOTween.Call(onUpdate);
        }

        void Finish()
        {
            isComplete = true;
            isPlaying = false;
            DOTween.Call(onComplete);
            if (autoKill && !inSequence) DoKill();
        }

        /// <summary>Back to the start (delay included), for sequence loops and Restart.</summary>
        internal virtual void ResetTime()
        {
            position = 0f;
            completedLoops = 0;
            isComplete = false;
        }

        internal void DoKill()
        {
            if (!isActive) return;
            isActive = false;
            isPlaying = false;
            DOTween.Remove(this);
            DOTween.Call(onKill);
        }

        internal void DoComplete()
        {
            if (!isActive || isComplete) return;
            if (loops < 0) return;
            GoTo(FullDuration);
        }

        /// <summary>False when the tween's target is a destroyed engine object (DOTween's safe mode kills such tweens).</summary>
        internal bool TargetAlive()
        {
            var o = target as UnityEngine.Object;
            if (ReferenceEquals(target, null) || !(target is UnityEngine.Object)) return true;
            return o != null;
        }
    }

    public abstract class Tweener : Tween { }

    /// <summary>A list of tweens, intervals and callbacks placed on a time line.</summary>
    public sealed class Sequence : Tween
    {
        internal sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        internal readonly List<Item> items = new List<Item>();

        internal bool Locked => !isActive || started;

        internal void Add(float at, Tween t, TweenCallback cb)
        {
            if (t != null)
            {
                DOTween.Remove(t);
                t.inSequence = true;
                t.isPlaying = true;
            }
            items.Add(new Item { at = at, tween = t, callback = cb });
            float end = at + (t == null ? 0f : t.FullDuration);
            if (end > duration) duration = end;
        }

        internal override void Render(int loop, float t)
        {
            for (int i = 0; i < items.Count && isActive; i++)
            {
                var it = items[i];
                if (t < it.at) continue;
                if (it.callback != null)
                {
                    if (!it.fired)
                    {
                        it.fired = true;
                        DOTween.Call(it.callback);
                    }
                }
                else if (it.tween != null && !it.tween.isComplete)
                {
                    it.tween.GoTo(Math.Min(t - it.at, it.tween.FullDuration));
                }
            }
        }

        internal override void ResetTime()
        {
            base.ResetTime();
            NewLoop(0);
        }

        internal override void NewLoop(int loop)
        {
            foreach (var it in items)
            {
                it.fired = false;
                if (it.tween != null) it.tween.ResetTime();
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>A tweener of one value: start read by the getter at startup, end value, linear path.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : DG.Tweening.Tweener where TPlugOptions : struct
    {
        public T2 startValue, endValue;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        internal bool hasStart;

        internal override void Startup()
        {
            if (!hasStart)
            {
                startValue = (T2)(object)getter();
                hasStart = true;
            }
            if (speedBased)
            {
                float dist = Lerp.Distance(startValue, endValue);
                duration = duration > 0f ? dist / duration : 0f;
            }
        }

        internal override void Render(int loop, float t)
        {
            if (!TargetAlive())
            {
                DoKill();
                return;
            }
            float p = duration > 0f ? t / duration : 1f;
            if (p > 1f) p = 1f;
            T2 a = startValue, b = endValue;
            if (loopType == DG.Tweening.LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            if (loopType == DG.Tweening.LoopType.Incremental && loop > 0)
            {
                a = Lerp.Of(startValue, endValue, loop);
                b = Lerp.Of(startValue, endValue, loop + 1);
            }
            T2 v = Lerp.Of(a, b, p);
            try
            {
                setter((T1)(object)v);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("DOTween: target or field is missing/null, the tween is killed: " + e.Message);
                DoKill();
            }
        }
    }

    /// <summary>Linear interpolation of the value types tweened.</summary>
    internal static class Lerp
    {
        public static T Of<T>(T a, T b, float p)
        {
            object r;
            switch ((object)a)
            {
                case float fa: r = fa + ((float)(object)b - fa) * p; break;
                case double da: r = da + ((double)(object)b - da) * p; break;
                case int ia: r = (int)Math.Round(ia + ((int)(object)b - ia) * (double)p); break;
                case long la: r = (long)Math.Round(la + ((long)(object)b - la) * (double)p); break;
                case UnityEngine.Vector2 va:
                    {
                        var vb = (UnityEngine.Vector2)(object)b;
                        r = new UnityEngine.Vector2(va.x + (vb.x - va.x) * p, va.y + (vb.y - va.y) * p);
                        break;
                    }
                case UnityEngine.Vector3 va:
                    {
                        var vb = (UnityEngine.Vector3)(object)b;
                        r = new UnityEngine.Vector3(va.x + (vb.x - va.x) * p, va.y + (vb.y - va.y) * p, va.z + (vb.z - va.z) * p);
                        break;
                    }
                case UnityEngine.Color ca:
                    {
                        var cb = (UnityEngine.Color)(object)b;
                        r = new UnityEngine.Color(ca.r + (cb.r - ca.r) * p, ca.g + (cb.g - ca.g) * p, ca.b + (cb.b - ca.b) * p, ca.a + (cb.a - ca.a) * p);
                        break;
                    }
                case string sa:
                    {
                        var sb = (string)(object)b ?? "";
                        r = sb.Substring(0, (int)Math.Round(sb.Length * Math.Clamp(p, 0f, 1f)));
                        break;
                    }
                // Any type not listed above jumps from start to end only when p reaches 1. DOTween
                // instead interpolates further value types, such as Quaternion and Rect.
                default: r = p < 1f ? a : b; break;
            }
            return (T)r;
        }

        public static float Distance<T>(T a, T b)
        {
            switch ((object)a)
            {
                case float fa: return Math.Abs((float)(object)b - fa);
                case double da: return (float)Math.Abs((double)(object)b - da);
                case int ia: return Math.Abs((int)(object)b - ia);
                case long la: return Math.Abs((long)(object)b - la);
                case UnityEngine.Vector2 va:
                    {
                        var vb = (UnityEngine.Vector2)(object)b;
                        float dx = vb.x - va.x, dy = vb.y - va.y;
                        return (float)Math.Sqrt(dx * dx + dy * dy);
                    }
                case UnityEngine.Vector3 va:
                    {
                        var vb = (UnityEngine.Vector3)(object)b;
                        float dx = vb.x - va.x, dy = vb.y - va.y, dz = vb.z - va.z;
                        return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
                    }
                default: return 0f;
            }
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions { }
    public struct FloatOptions { }
    public struct VectorOptions { }
}
