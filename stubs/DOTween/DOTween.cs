// Stand-in for DOTween (DG.Tweening): the DOTween entry class (manager on Player.onFrame), the settings and
// control extension methods, and the Transform shortcuts the game calls.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static float timeScale = 1f;

        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                Player.onFrame += Update;
            }
            tweens.Add(t);
        }

        internal static void Remove(Tween t) => tweens.Remove(t);

        /// <summary>Runs a callback; an exception is logged and taken care of, as DOTween's safe mode does.</summary>
        internal static void Call(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogWarning("DOTween: an error inside a tween callback was taken care of: " + e); }
        }

        static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.isActive || !t.isPlaying || t.inSequence) continue;
                float dt = t.independentUpdate ? Player.frameTime : Time.deltaTime;
                t.GoTo(t.position + dt * t.timeScale * timeScale);
            }
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Add(s);
            return s;
        }

        static TweenerCore<T, T, O> Make<T, O>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration) where O : struct
        {
            var t = new TweenerCore<T, T, O> { getter = getter, setter = setter, endValue = endValue, duration = duration };
            Add(t);
            return t;
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Make<float, FloatOptions>(getter, setter, endValue, duration);
        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => Make<int, NoOptions>(getter, setter, endValue, duration);
        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
            => Make<Vector2, VectorOptions>(getter, setter, endValue, duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Make<Vector3, VectorOptions>(getter, setter, endValue, duration);
        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
            => Make<Color, ColorOptions>(getter, setter, endValue, duration);

        /// <summary>A virtual tween: calls setter with values from startValue to endValue.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            float v = startValue;
            var t = Make<float, FloatOptions>(() => v, x => { v = x; setter(x); }, endValue, duration);
            return t;
        }

        /// <summary>Kills the tweens whose id or target is targetOrId; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
            {
                if (!t.isActive) continue;
                if (Equals(t.id, targetOrId) || (t.target != null && ReferenceEquals(t.target, targetOrId)))
                {
                    if (complete) t.DoComplete();
                    t.DoKill();
                    n++;
                }
            }
            return n;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops) where T : Tween { if (t != null && !t.started) t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && !t.started) { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; }
            return t;
        }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { if (t != null) t.independentUpdate = isIndependentUpdate; return t; }
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween { if (t != null) t.independentUpdate = isIndependentUpdate; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null && !t.started && t.isActive) t.delay = delay; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { if (t != null && !t.started) t.speedBased = isSpeedBased; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s == null || s.Locked || t == null) return s;
            s.lastAppendAt = s.duration;
            s.Add(s.duration, t, null);
            return s;
        }
        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s == null || s.Locked || t == null) return s;
            s.Add(s.lastAppendAt, t, null);
            return s;
        }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s == null || s.Locked || t == null) return s;
            s.Add(atPosition, t, null);
            return s;
        }
        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s == null || s.Locked) return s;
            s.duration += interval;
            s.lastAppendAt = s.duration;
            return s;
        }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s == null || s.Locked || callback == null) return s;
            s.Add(s.duration, null, callback);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.isActive) return;
            if (complete) t.DoComplete();
            t.DoKill();
        }
        public static void Complete(this Tween t)
        {
            if (t != null) t.DoComplete();
        }
        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.isActive && t.isPlaying) { t.isPlaying = false; DOTween.Call(t.onPause); }
            return t;
        }
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.isActive && !t.isPlaying && !t.isComplete) { t.isPlaying = true; DOTween.Call(t.onPlay); }
            return t;
        }
        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.isActive) return;
            t.ResetTime();
            if (!includeDelay) t.position = t.delay;
            t.isPlaying = true;
        }
        public static bool IsActive(this Tween t) => t != null && t.isActive;
        public static bool IsPlaying(this Tween t) => t != null && t.isActive && t.isPlaying;
        public static bool IsComplete(this Tween t) => t != null && t.isActive && t.isComplete;
        public static float Duration(this Tween t, bool includeLoops = true) => t == null ? 0f : (includeLoops ? (t.loops < 0 ? float.PositiveInfinity : t.duration * t.loops) : t.duration);
        public static float Elapsed(this Tween t, bool includeLoops = true) => t == null ? 0f : Math.Max(0f, t.position - t.delay);
    }

    /// <summary>The Transform shortcuts (DOMove, DOLocalMoveX/Y, DOScale) and DOKill.</summary>
    public static class ShortcutExtensions
    {
        static TweenerCore<T, T, O> On<T, O>(Component target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration) where O : struct
        {
            var t = new TweenerCore<T, T, O> { getter = getter, setter = setter, endValue = endValue, duration = duration, target = target };
            DOTween.Add(t);
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => On<Vector3, VectorOptions>(target, () => target.position, x => target.position = x, endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => On<float, FloatOptions>(target, () => target.localPosition.x,
                x => { var p = target.localPosition; target.localPosition = new Vector3(x, p.y, p.z); }, endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => On<float, FloatOptions>(target, () => target.localPosition.y,
                y => { var p = target.localPosition; target.localPosition = new Vector3(p.x, y, p.z); }, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
            => On<Vector3, VectorOptions>(target, () => target.localScale, x => target.localScale = x, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
