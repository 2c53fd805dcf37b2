// Stands in for Unity's coroutine scheduler and yield instructions (WaitForSeconds(Realtime), WaitForEndOfFrame,
// nested IEnumerators, AsyncOperation, Coroutine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Player.unscaledTime + waitTime;
                if (Player.unscaledTime + 1e-6 < until) return true;
                until = -1; return false;
            }
        }
        public override void Reset() { until = -1; }
    }

    public class AsyncOperation : YieldInstruction
    {
        bool done;
        public bool isDone { get => done; internal set { if (done || !value) return; done = true; } }
        public AsyncOperation() { }
        internal AsyncOperation(bool done) { this.done = done; }
        public void MarkDone() => isDone = true;   // stub API: for other stand-ins that complete an operation
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator routine;
        internal object wait;
        internal int waitFrame;
        internal double waitUntil;
        internal bool done;
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        public static Coroutine Start(MonoBehaviour mb, IEnumerator e)
        {
            if (e == null) return null;
            if (mb == null || !mb.go.isRunning)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb?.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, routine = e };
            co.stack.Push(e);
            running.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; break; }
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co.done = true; break; }
                if (co.done) break;                       // stopped from inside
                if (!more) { co.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator inner) { co.stack.Push(inner); continue; }
                co.wait = y; co.waitFrame = Time.frameCount;
                if (y is WaitForSeconds w) co.waitUntil = Player.scaledTime + w.seconds;
                return;
            }
            running.Remove(co);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            var w = co.wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is Coroutine c) return c.done;
            if (w is AsyncOperation op) return op.isDone;
            if (Time.frameCount <= co.waitFrame) return false;
            if (w is WaitForSeconds) return Player.scaledTime + 1e-6 >= co.waitUntil;
            return true;
        }

        // Resumes the coroutines whose wait is over (after Update; and at the end of the frame for WaitForEndOfFrame).
        internal static void Run(bool endOfFrame)
        {
            foreach (var co in running.ToArray())
            {
                if (co.done) { running.Remove(co); continue; }
                if (!co.owner.go.isRunning || co.owner.destroyed) { co.done = true; running.Remove(co); continue; }
                if (Ready(co, endOfFrame)) Advance(co);
            }
        }

        internal static void Stop(MonoBehaviour mb, Coroutine c, IEnumerator e)
        {
            foreach (var co in running.ToArray())
                if (co.owner == (object)mb && (co == c && c != null || e != null && co.routine == e))
                { co.done = true; running.Remove(co); }
        }
        internal static void StopAll(MonoBehaviour mb)
        {
            foreach (var co in running.ToArray()) if (ReferenceEquals(co.owner, mb)) { co.done = true; running.Remove(co); }
        }
    }
}
