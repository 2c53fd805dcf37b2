// Stands in for UnityEngine.GameObject: hierarchy, activation, tags, components, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal Transform tr;
        internal readonly List<Component> comps = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isAsset;     // root of a prefab asset: no lifecycle, not in the scene
        internal bool keep;        // DontDestroyOnLoad
        string _tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            Init(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, false);
            foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, bool rect, bool asset) { Init(name, rect, asset); }
        void Init(string n, bool rect, bool asset)
        {
            name = n; isAsset = asset;
            tr = rect ? new RectTransform() : new Transform();
            tr.go = this; comps.Add(tr);
            if (!asset) Player.roots.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => tr;
        /// <summary>
        /// Any string is stored here, and null becomes "Untagged"; Unity refuses a tag that is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get => _tag; set => _tag = value ?? "Untagged"; }
        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error for
        /// others.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy { get { for (var t = tr; t != null; t = t.parentT) if (!t.go.activeSelfValue) return false; return true; } }
        internal bool isLive { get { if (destroyed) return false; var t = tr; while (t.parentT != null) t = t.parentT; return !t.go.isAsset; } }
        internal bool isRunning => isLive && activeInHierarchy;   // lifecycle runs on it

        public bool CompareTag(string t) => _tag == t;

        public void SetActive(bool value)
        {
            if (destroyed || activeSelfValue == value) return;
            bool was = isRunning;
            activeSelfValue = value;
            bool now = isRunning;
            if (!was && now) Player.Activate(this, false);
            else if (was && !now) Player.Deactivate(this);
        }

        // ---- components
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform)) MakeRect();
                return tr;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (rt != null && GetComponent(rt) == null && !rt.IsAbstract) AddComponent(rt);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            c.OnAdded();
            if (isRunning && c is MonoBehaviour mb) Player.Wake(mb);
            return c;
        }
        internal void Attach(Component c) { c.go = this; comps.Add(c); }

        internal RectTransform MakeRect()
        {
            if (tr is RectTransform r) return r;
            var old = tr;
            r = new RectTransform { go = this, parentT = old.parentT };
            r.lp = old.lp; r.lr = old.lr; r.ls = old.ls;
            r.children.AddRange(old.children);
            foreach (var ch in r.children) ch.parentT = r;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = r;
            comps[comps.IndexOf(old)] = r;
            tr = r;
            old.destroyed = true;
            return r;
        }

        public T GetComponent<T>() { foreach (var c in comps) if (!c.destroyed && c is T t) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in comps) if (!c.destroyed && c is T t) l.Add(t); return l.ToArray(); }

        internal void Walk(bool includeInactive, Action<GameObject> f)
        {
            if (!includeInactive && !activeSelfValue) return;
            f(this);
            foreach (var ch in tr.children.ToArray()) ch.go.Walk(includeInactive, f);
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            var a = GetComponentsInChildren<T>(includeInactive);
            return a.Length > 0 ? a[0] : default;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            if (!includeInactive && !activeInHierarchy) return l.ToArray();
            Walk(includeInactive, g => l.AddRange(g.GetComponents<T>()));
            return l.ToArray();
        }
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = tr; t != null; t = t.parentT)
            {
                if (!includeInactive && !t.go.activeInHierarchy) continue;
                var c = t.go.GetComponent<T>(); if (c != null) return c;
            }
            return default;
        }

        // ---- messages
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool got = false;
            foreach (var c in comps.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && Player.Call(mb, methodName, value, true)) got = true;
            if (!got && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }
        /// <summary>
        /// The options argument is ignored, so nothing is logged when no object receives the
        /// message; Unity's RequireReceiver default reports that as an error.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Walk(false, g => g.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver));
        }

        // ---- finding
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool fromRoot = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var r in Player.roots.ToArray())
            {
                GameObject hit = null;
                r.Walk(false, g =>
                {
                    if (hit != null || g.name != parts[0]) return;
                    if (fromRoot && g.tr.parentT != null) return;
                    var t = g.tr;
                    for (int i = 1; i < parts.Length && t != null; i++) t = t.FindChild(parts[i], true);
                    if (t != null) hit = t.go;
                });
                if (hit != null) return hit;
            }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag) { var a = FindGameObjectsWithTag(tag); return a.Length > 0 ? a[0] : null; }
        /// <summary>
        /// An undefined tag just yields an empty array here, whereas Unity throws for a tag the
        /// project does not define.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var l = new List<GameObject>();
            foreach (var r in Player.roots.ToArray()) r.Walk(false, g => { if (g._tag == tag) l.Add(g); });
            return l.ToArray();
        }
    }
}
