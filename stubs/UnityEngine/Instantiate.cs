// Stands in for Object.Instantiate: a deep copy of a hierarchy and of every component's serialized fields
// (public and [SerializeField], inherited); references into the original point at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if (src == null)
            {
                var copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var dst = CopyTree(src, map);
            foreach (var kv in map)
                if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map);
            dst.name = src.name + "(Clone)";
            dst.isAsset = false;
            if (parent != null) { dst.tr.parentT = parent; parent.children.Add(dst.tr); }
            else Player.roots.Add(dst);
            if (pos.HasValue) { dst.tr.position = pos.Value; dst.tr.rotation = rot.Value; }
            else if (parent != null && worldStays)
            {
                dst.tr.position = src.tr.position; dst.tr.rotation = src.tr.rotation;
                var ps = parent.lossyScale; var ws = src.tr.lossyScale;
                dst.tr.ls = new Vector3(ps.x == 0 ? 0 : ws.x / ps.x, ps.y == 0 ? 0 : ws.y / ps.y, ps.z == 0 ? 0 : ws.z / ps.z);
            }
            if (dst.isRunning) Player.ActivateTree(dst);
            return original is GameObject ? dst : map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map)
        {
            var d = new GameObject(s.name, s.tr is RectTransform, true);
            d.tag = s.tag; d.layer = s.layer; d.activeSelfValue = s.activeSelfValue;
            d.tr.lp = s.tr.lp; d.tr.lr = s.tr.lr; d.tr.ls = s.tr.ls;
            if (s.tr is RectTransform sr) ((RectTransform)d.tr).CopyRect(sr);
            map[s] = d; map[s.tr] = d.tr;
            foreach (var c in s.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)New(c.GetType());
                d.Attach(nc);
                if (c is Behaviour b) ((Behaviour)nc).enabledValue = b.enabledValue;
                map[c] = nc;
            }
            foreach (var ch in s.tr.children)
            {
                if (ch.go.destroyed) continue;
                var cc = CopyTree(ch.go, map);
                cc.isAsset = false; cc.tr.parentT = d.tr; d.tr.children.Add(cc.tr);
            }
            return d;
        }

        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        // Stand-in classes (built-in components) copy all their fields; the game's classes only the serialized ones.
        static bool IsStub(Type t) => t.Assembly.GetName().Name == "Stubs" || (t.Namespace ?? "").StartsWith("UnityEngine");
        static bool Stop(Type t) => t == null || t == typeof(object) || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object);

        static void CopyFields(object s, object d, Dictionary<Object, Object> map, int depth = 0)
        {
            for (var t = s.GetType(); !Stop(t); t = t.BaseType)
            {
                bool stub = IsStub(t);
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    if (!stub && (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsNotSerialized)) continue;
                    if (CopyValue(f.GetValue(s), map, depth, out var v)) f.SetValue(d, v);
                }
            }
        }

        static bool CopyValue(object v, Dictionary<Object, Object> map, int depth, out object r)
        {
            r = v;
            // A null field stays null in the copy; Unity's serializer would give a null
            // [Serializable] class, array or list field an empty instance instead.
            if (v == null) return true;
            var t = v.GetType();
            if (v is Object o) { if (map.TryGetValue(o, out var m)) r = m; return true; }
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return true;
            // Delegates and UnityEvents are not copied, so the clone keeps whatever its own
            // constructor set; Unity does copy a UnityEvent's serialized listeners.
            if (v is Delegate || v is Events.UnityEventBase) return false;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) if (CopyValue(a.GetValue(i), map, depth + 1, out var e)) na.SetValue(e, i);
                r = na; return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) nl.Add(CopyValue(x, map, depth + 1, out var e) ? e : null);
                r = nl; return true;
            }
            if (depth < 10 && t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
                && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System"))
            {
                var n = New(t);
                CopyFields(v, n, map, depth + 1);
                r = n; return true;
            }
            return false;
        }
    }
}
