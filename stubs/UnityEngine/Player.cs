// Stands in for the Unity player: the frame loop in simulated time, the MonoBehaviour lifecycle (methods found
// by reflection), end-of-frame destroys, work posted to the main thread, the input commands and the text "screen"
// (see README.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Player
    {
        public const float frameTime = 1f / 30f;
        public static event Action onFrame;
        public static volatile bool quit;
        public static string sceneName = "";   // the active scene's name (set by the scene loader)
        public static readonly Dictionary<string, Action<string>> commands = new Dictionary<string, Action<string>>(StringComparer.OrdinalIgnoreCase)
        {
            ["key"] = Input.Command,
            ["wait"] = rest =>
            {
                float s = float.Parse(rest.Trim(), System.Globalization.CultureInfo.InvariantCulture);
                int n = (int)Math.Ceiling(s / frameTime - 1e-4);
                for (int i = 0; i < n && !quit; i++) Step();
            },
            ["screen"] = rest => Console.Write(Screen()),
            ["quit"] = rest => quit = true,
        };
        public static readonly List<Func<Component, string>> describers = new List<Func<Component, string>>();

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Func<bool>> pollers = new List<Func<bool>>();   // background work: true when finished
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<double, Object>> delayedDestroy = new List<KeyValuePair<double, Object>>();
        internal static int frame;
        internal static double scaledTime, unscaledTime;
        static readonly MainThreadContext mainContext = new MainThreadContext();

        // ---------------- frame loop
        internal static int mainThread = -1;
        public static void Step()
        {
            mainThread = Environment.CurrentManagedThreadId;
            System.Threading.SynchronizationContext.SetSynchronizationContext(mainContext);
            frame++;
            scaledTime += frameTime * Time.timeScale;
            unscaledTime += frameTime;
            Input.BeginFrame();
            foreach (var d in delayedDestroy.ToArray())
                if (scaledTime + 1e-6 >= d.Key) { delayedDestroy.Remove(d); pendingDestroy.Add(d.Value); }
            for (int i = 0; i < behaviours.Count; i++)
            {
                var b = behaviours[i];
                if (!b.started && !b.destroyed && b.enabledValue && b.go.isRunning) { b.started = true; Call(b, "Start"); }
            }
            // FixedUpdate and the physics step run exactly once per frame, even when timeScale is
            // 0, while Unity runs as many fixed steps as fixedDeltaTime fits into the elapsed time
            // and none at a zero time scale.
            Each("FixedUpdate");
            Physics2D.Step();
            Each("Update");
            foreach (var p in pollers.ToArray())
            {
                bool done;
                try { done = p(); } catch (Exception e) { Debug.LogException(e); done = true; }
                if (done) pollers.Remove(p);
            }
            mainContext.Run();
            Coroutines.Run(false);
            if (onFrame != null)
                foreach (Action h in onFrame.GetInvocationList())
                    try { h(); } catch (Exception e) { Debug.LogException(e); }
            Each("LateUpdate");
            Coroutines.Run(true);
            foreach (var o in pendingDestroy.ToArray()) { pendingDestroy.Remove(o); DestroyNow(o); }
            behaviours.RemoveAll(b => b.destroyed);
            Input.EndFrame();
        }

        // Unity's main-thread SynchronizationContext: work posted from another thread (a timer) runs in the next frame.
        sealed class MainThreadContext : System.Threading.SynchronizationContext
        {
            readonly System.Collections.Concurrent.ConcurrentQueue<(System.Threading.SendOrPostCallback, object)> posted = new System.Collections.Concurrent.ConcurrentQueue<(System.Threading.SendOrPostCallback, object)>();
            /// <summary>
            /// Send is not overridden, so the base class runs the callback at once on the calling
            /// thread, whereas Unity's context runs a Send from another thread on the main thread
            /// and waits for it.
            /// </summary>
            public override void Post(System.Threading.SendOrPostCallback d, object state) => posted.Enqueue((d, state));
            internal void Run()
            {
                while (posted.TryDequeue(out var p))
                    try { p.Item1(p.Item2); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void Each(string method)
        {
            foreach (var b in behaviours.ToArray())
                if (b.started && !b.destroyed && b.enabledValue && b.go.isRunning) Call(b, method);
        }

        // ---------------- lifecycle
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        static MethodInfo[] Methods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var ms)) return ms;
            var l = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) l.Add(m);
                if (l.Count > 0) break;
            }
            return methodCache[(type, name)] = l.ToArray();
        }

        // Calls a method by name (lifecycle, message); false when the behaviour has no such method.
        internal static bool Call(MonoBehaviour mb, string name, object arg = null, bool message = false)
        {
            var ms = Methods(mb.GetType(), name);
            if (ms.Length == 0) return false;
            MethodInfo pick = null;
            foreach (var m in ms)
            {
                var ps = m.GetParameters();
                if (ps.Length == 1 && (arg == null || ps[0].ParameterType.IsInstanceOfType(arg))) { if (arg != null || pick == null) pick = m; }
                else if (ps.Length == 0 && (pick == null || arg == null)) pick = m;
            }
            if (pick == null)
            {
                Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + ": no overload takes " + arg?.GetType().Name);
                return true;
            }
            object ret = null;
            try
            {
                var pars = pick.GetParameters();
                object[] a = pars.Length == 0 ? null : new[] { arg ?? (pars[0].ParameterType.IsValueType ? Activator.CreateInstance(pars[0].ParameterType) : null) };
                ret = pick.Invoke(mb, a);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            if (ret is IEnumerator en && !mb.destroyed && mb.go.isRunning) Coroutines.Start(mb, en);
            return true;
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                behaviours.Add(mb);
                Call(mb, "Awake");
            }
            if (mb.enabledValue && !mb.destroyed && mb.go.isRunning) Call(mb, "OnEnable");
        }

        // Awake/OnEnable on a hierarchy that has just become active in the scene.
        internal static void ActivateTree(GameObject g)
        {
            if (g.destroyed || !g.activeSelfValue) return;
            foreach (var c in g.comps.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && g.isRunning) Wake(mb);
            foreach (var ch in g.tr.children.ToArray()) if (g.isRunning) ActivateTree(ch.go);
        }
        internal static void Activate(GameObject g, bool unused) => ActivateTree(g);

        // OnDisable on a hierarchy that has just stopped being active; its coroutines stop.
        internal static void Deactivate(GameObject g) => DeactivateTree(g, true);
        static void DeactivateTree(GameObject g, bool top)
        {
            if (!top && !g.activeSelfValue) return;
            foreach (var c in g.comps.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                {
                    if (mb.enabledValue) Call(mb, "OnDisable");
                    Coroutines.StopAll(mb);
                }
            foreach (var ch in g.tr.children.ToArray()) DeactivateTree(ch.go, false);
        }

        internal static void ScheduleDestroy(Object o, float t)
        {
            if (t > 0) delayedDestroy.Add(new KeyValuePair<double, Object>(scaledTime + t, o));
            else if (!pendingDestroy.Contains(o)) pendingDestroy.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject g)
            {
                if (g.isRunning) DeactivateTree(g, true);
                DestroyTree(g);
                if (g.tr.parentT != null) g.tr.parentT.children.Remove(g.tr); else roots.Remove(g);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb) EndBehaviour(mb, c.go != null && c.go.isRunning);
                c.go?.comps.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }
        static void EndBehaviour(MonoBehaviour mb, bool running)
        {
            if (running && mb.awoken && mb.enabledValue) Call(mb, "OnDisable");
            if (mb.awoken) Call(mb, "OnDestroy");
            Coroutines.StopAll(mb);
        }
        static void DestroyTree(GameObject g)
        {
            foreach (var c in g.comps.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed) EndBehaviour(mb, false);
                c.destroyed = true;
            }
            foreach (var ch in g.tr.children.ToArray()) DestroyTree(ch.go);
            g.destroyed = true;
        }

        internal static IEnumerable<Component> AllComponents(bool includeInactive)
        {
            var l = new List<Component>();
            foreach (var r in roots.ToArray()) r.Walk(includeInactive, g => l.AddRange(g.comps));
            return l;
        }

        // ---------------- scene API for the other stand-ins
        public static GameObject NewAsset(string name) => new GameObject(name, false, true);
        // Several roots of one scene: all join the scene first, then Awake/OnEnable run (so Awake can Find the others).
        public static void ActivateAll(IEnumerable<GameObject> assetRoots)
        {
            var l = new List<GameObject>(assetRoots);
            foreach (var r in l) if (r.tr.parentT == null && r.isAsset) { r.isAsset = false; roots.Add(r); }
            foreach (var r in l) if (r.isRunning) ActivateTree(r);
        }
        public static IEnumerable<GameObject> SceneRoots => roots.FindAll(r => !r.destroyed);
        public static void UnloadScene()
        {
            foreach (var r in roots.ToArray()) if (!r.keep) DestroyNow(r);
        }

        // ---------------- input
        public static void RunCommand(string line)
        {
            line = (line ?? "").Trim();
            if (line.Length == 0 || line.StartsWith("#")) return;
            int sp = line.IndexOf(' ');
            string name = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            if (!commands.TryGetValue(name, out var h)) { Debug.LogWarning("unknown command: " + line); return; }
            try { h(rest); } catch (Exception e) { Debug.LogError("command '" + line + "' failed: " + e.Message); }
        }
        // Reads the player's commands: each line runs, then one frame. While no line is waiting, frames run at the
        // player's pace (one each frameTime of real time), so the game goes on between commands. Ends at quit or at
        // the end of the input.
        public static void Run(TextReader input)
        {
            var lines = new System.Collections.Concurrent.BlockingCollection<string>();
            var reader = new System.Threading.Thread(() =>
            {
                string l;
                while ((l = input.ReadLine()) != null) lines.Add(l);
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();
            var clock = System.Diagnostics.Stopwatch.StartNew();
            double next = frameTime;
            while (!quit && !lines.IsCompleted)
            {
                int ms = Math.Max(0, (int)((next - clock.Elapsed.TotalSeconds) * 1000));
                if (lines.TryTake(out var line, ms))
                {
                    var t = line.Trim();
                    if (t.Length == 0 || t.StartsWith("#")) continue;
                    RunCommand(t);
                    if (quit) break;
                }
                else if (lines.IsCompleted) break;
                Step();
                next = clock.Elapsed.TotalSeconds + frameTime;
            }
        }

        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (var r in roots.ToArray()) if (!r.destroyed && r.activeSelfValue) Print(r, 0, sb);
            return sb.ToString();
        }
        static void Print(GameObject g, int depth, StringBuilder sb)
        {
            sb.Append(' ', depth * 2).Append(g.name);
            var texts = new List<string>();
            foreach (var c in g.comps)
                foreach (var d in describers)
                {
                    string s = null;
                    try { s = d(c); } catch (Exception) { }
                    if (!string.IsNullOrEmpty(s)) texts.Add(s);
                }
            if (texts.Count > 0) sb.Append("  ").Append(string.Join(" | ", texts));
            sb.Append('\n');
            foreach (var ch in g.tr.children.ToArray()) if (!ch.go.destroyed && ch.go.activeSelfValue) Print(ch.go, depth + 1, sb);
        }
    }
}
