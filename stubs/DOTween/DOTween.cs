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
                t.GoTo(t.position + Time.deltaTime * t.timeScale * timeScale);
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
        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => Make<int, NoOptions>(getter, setter, endValue, duration);

        /// <summary>A virtual tween: calls setter with values from startValue to endValue.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            float v = startValue;
            return Make<float, FloatOptions>(() => v, x => { v = x; setter(x); }, endValue, duration);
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
        /// <summary>
        /// The ease is ignored and every tween here runs linearly, unlike DOTween, which applies
        /// the chosen ease to the tween's progress.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null && !t.started && t.isActive) t.delay = delay; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { if (t != null && !t.started) t.speedBased = isSpeedBased; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s == null || s.Locked) return s;
            s.duration += interval;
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
        public static bool IsActive(this Tween t) => t != null && t.isActive;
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

        /// <summary>
        /// The snapping argument is ignored here and in DOLocalMoveX and DOLocalMoveY. In DOTween,
        /// passing true rounds every tweened value to a whole number.
        /// </summary>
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
