// Stands in for UnityEngine.JsonUtility: public and [SerializeField] fields (inherited, base first), no
// properties, no dictionaries; after FromJson nested serializable objects, arrays and lists are never null.
// Parsing is System.Text.Json's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var fs)) return fs;
                var chain = new List<Type>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(ScriptableObject); t = t.BaseType) chain.Insert(0, t);
                var l = new List<FieldInfo>();
                foreach (var t in chain)
                    foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly && !f.IsLiteral && Supported(f.FieldType))
                            l.Add(f);
                return fieldCache[type] = l.ToArray();
            }
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static bool IsPlain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal);
        static bool IsComposite(Type t) => !IsPlain(t) && !t.IsArray && !IsList(t) && !typeof(Object).IsAssignableFrom(t)
            && (t.IsValueType || t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IDictionary).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System"));
        static bool Supported(Type t)
        {
            if (IsPlain(t) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Supported(t.GetElementType());
            if (IsList(t)) return Supported(t.GetGenericArguments()[0]);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>)) return false;
            return IsComposite(t);
        }

        // ---------------- ToJson
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            WriteObject(sb, obj, obj.GetType(), prettyPrint, 0);
            return sb.ToString();
        }

        static void NewLine(StringBuilder sb, bool pretty, int indent) { if (pretty) sb.Append('\n').Append(' ', indent * 4); }

        static void WriteObject(StringBuilder sb, object obj, Type type, bool pretty, int depth)
        {
            sb.Append('{');
            bool first = true;
            foreach (var f in Fields(type))
            {
                var ft = f.FieldType;
                if (depth >= MaxDepth && IsComposite(ft) && !ft.IsValueType) continue;
                if (!first) sb.Append(',');
                first = false;
                NewLine(sb, pretty, depth + 1);
                WriteString(sb, f.Name);
                sb.Append(pretty ? ": " : ":");
                WriteValue(sb, obj == null ? null : f.GetValue(obj), ft, pretty, depth + 1);
            }
            if (!first) NewLine(sb, pretty, depth);
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object v, Type t, bool pretty, int depth)
        {
            if (v == null && t.IsValueType) v = Activator.CreateInstance(t);
            if (t == typeof(string)) { WriteString(sb, (string)v ?? ""); return; }
            if (t == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
            if (t.IsEnum) { sb.Append(Convert.ToInt64(v, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)); return; }
            if (t == typeof(float)) { sb.Append(Num((float)v)); return; }
            if (t == typeof(double)) { sb.Append(Num((double)v)); return; }
            if (t == typeof(char)) { sb.Append(((int)(char)v).ToString(CultureInfo.InvariantCulture)); return; }
            if (t.IsPrimitive || t == typeof(decimal)) { sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            if (typeof(Object).IsAssignableFrom(t)) { sb.Append("{\"instanceID\":").Append(v is Object o && o ? o.GetInstanceID() : 0).Append('}'); return; }
            if (t.IsArray || IsList(t))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                sb.Append('[');
                bool first = true;
                if (v != null)
                    foreach (var e in (IEnumerable)v)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        NewLine(sb, pretty, depth + 1);
                        WriteValue(sb, e, et, pretty, depth + 1);
                    }
                if (!first) NewLine(sb, pretty, depth);
                sb.Append(']');
                return;
            }
            if (v == null) { try { v = Cloner.New(t); } catch (Exception) { } }
            WriteObject(sb, v, v != null ? v.GetType() : t, pretty, depth);
        }

        static string Num(double d)
        {
            if (double.IsNaN(d)) return "NaN";
            if (double.IsInfinity(d)) return d > 0 ? "Infinity" : "-Infinity";
            return d.ToString("R", CultureInfo.InvariantCulture);
        }
        static string Num(float f)
        {
            if (float.IsNaN(f) || float.IsInfinity(f)) return Num((double)f);
            return f.ToString("R", CultureInfo.InvariantCulture);
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (var c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        // ---------------- FromJson
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            var root = Parse(json);
            // Any type is created here, including MonoBehaviour and ScriptableObject subclasses,
            // while Unity's FromJson throws an ArgumentException for types derived from
            // UnityEngine.Object.
            object obj = Cloner.New(type);
            Fill(obj, root, 0);
            return obj;
        }

        static JsonObject Parse(string json)
        {
            JsonNode n;
            try { n = JsonNode.Parse(json, null, new System.Text.Json.JsonDocumentOptions { AllowTrailingCommas = true }); }
            catch (System.Text.Json.JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            if (n is JsonObject o) return o;
            throw new ArgumentException("JSON must represent an object type.");
        }

        static void Fill(object obj, JsonObject node, int depth)
        {
            foreach (var f in Fields(obj.GetType()))
            {
                JsonNode v = null;
                bool has = node != null && node.TryGetPropertyValue(f.Name, out v);
                var cur = f.GetValue(obj);
                var nv = Read(f.FieldType, has ? v : null, cur, depth + 1);
                if (has || !ReferenceEquals(nv, cur)) f.SetValue(obj, nv);
            }
        }

        static object Read(Type t, JsonNode n, object cur, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t)) return cur;
            if (t.IsArray || IsList(t))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                if (!(n is JsonArray ja))
                    return cur ?? (t.IsArray ? Array.CreateInstance(et, 0) : Activator.CreateInstance(t));
                var items = new List<object>();
                foreach (var e in ja) items.Add(Read(et, e, null, depth + 1) ?? (et.IsValueType ? Activator.CreateInstance(et) : null));
                if (t.IsArray)
                {
                    var a = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in items) l.Add(x);
                return l;
            }
            if (IsComposite(t))
            {
                if (depth > MaxDepth) return cur;
                var target = cur ?? Cloner.New(t);
                Fill(target, n as JsonObject, depth);    // a struct is boxed: filled in place
                return target;
            }
            if (n == null || !(n is JsonValue jv)) return cur;
            try
            {
                if (jv.TryGetValue(out string s))
                {
                    if (t == typeof(string)) return s;
                    if (t.IsEnum) return Enum.Parse(t, s, true);
                    if (t == typeof(bool)) return bool.Parse(s);
                    if (t == typeof(char)) return s.Length > 0 ? s[0] : '\0';
                    return Convert.ChangeType(double.Parse(s, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
                }
                if (jv.TryGetValue(out bool b))
                {
                    if (t == typeof(string)) return b ? "true" : "false";
                    if (t == typeof(bool)) return b;
                    return Convert.ChangeType(b ? 1 : 0, t, CultureInfo.InvariantCulture);
                }
                var raw = jv.ToJsonString();
                if (t == typeof(string)) return raw;
                if (t == typeof(bool)) return raw != "0";
                if (t == typeof(long) && long.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out var lv)) return lv;
                if (t == typeof(ulong) && ulong.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out var ulv)) return ulv;
                if (t == typeof(decimal)) return decimal.Parse(raw, NumberStyles.Float, CultureInfo.InvariantCulture);
                double d = double.Parse(raw, NumberStyles.Float, CultureInfo.InvariantCulture);
                if (t.IsEnum) return Enum.ToObject(t, (long)d);
                if (t == typeof(double)) return d;
                if (t == typeof(float)) return (float)d;
                if (t == typeof(char)) return (char)(int)d;
                return Convert.ChangeType(Math.Truncate(d), t, CultureInfo.InvariantCulture);
            }
            catch (Exception) { return cur; }
        }
    }
}
