// Stand-in for YooAsset's asset bundles: finds what a location names in the assets folder. GameObjects are
// prefab views (assets/prefabs/<name>.json, built once by ViewBuilder); raw files come from assets/raw/<name>
// (or assets/<name>); art, audio and other engine assets are blank placeholders made by name (cached).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace YooAsset
{
    public static class AssetStore
    {
        static readonly Dictionary<(Type, string), UnityEngine.Object> cache = new Dictionary<(Type, string), UnityEngine.Object>();

        /// <summary>The assets folder: env PROGRAM_ASSETS, else the first `assets` folder walking up from the
        /// current directory, else from AppContext.BaseDirectory.</summary>
        public static string Root
        {
            get
            {
                var env = Environment.GetEnvironmentVariable("PROGRAM_ASSETS");
                if (!string.IsNullOrEmpty(env)) return env;
                return Up(Directory.GetCurrentDirectory()) ?? Up(AppContext.BaseDirectory) ?? Path.Combine(Directory.GetCurrentDirectory(), "assets");
            }
        }

        static string Up(string dir)
        {
            for (var d = dir; !string.IsNullOrEmpty(d); d = Path.GetDirectoryName(d))
            {
                var a = Path.Combine(d, "assets");
                if (Directory.Exists(a)) return a;
            }
            return null;
        }

        /// <summary>The file of a raw location, or null.</summary>
        public static string RawPath(string location)
        {
            if (string.IsNullOrEmpty(location)) return null;
            string root = Root;
            foreach (var dir in new[] { Path.Combine(root, "raw"), root })
                foreach (var ext in new[] { "", ".json", ".txt", ".bytes" })
                {
                    var p = Path.Combine(dir, location + ext);
                    if (File.Exists(p)) return p;
                }
            return null;
        }

        public static string PrefabPath(string location) => Path.Combine(Root, "prefabs", location + ".json");
        public static string ScenePath(string location) => Path.Combine(Root, "scenes", location + ".json");

        /// <summary>The asset of a type and name (null with err set when a prefab has no view).</summary>
        public static UnityEngine.Object Load(Type type, string location, out string err)
        {
            err = null;
            if (string.IsNullOrEmpty(location))
            {
                err = "The location is null or empty";
                return null;
            }
            if (type == null) type = typeof(GameObject);
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = Load(typeof(GameObject), location, out err) as GameObject;
                if (go == null) return null;
                var c = go.GetComponent(type);
                if (c == null) err = $"The prefab {location} has no {type.Name}";
                return c;
            }
            if (type == typeof(UnityEngine.Object) && File.Exists(PrefabPath(location))) type = typeof(GameObject);
            var key = (type, location);
            if (cache.TryGetValue(key, out var cached) && cached != null) return cached;
            UnityEngine.Object asset;
            if (type == typeof(GameObject))
            {
                if (!File.Exists(PrefabPath(location)))
                {
                    err = $"Not found asset : {location} (no file {PrefabPath(location)})";
                    return null;
                }
                asset = ViewBuilder.BuildPrefab(location, out err);
                if (asset == null) return null;
            }
            else asset = Placeholder(type, location);
            cache[key] = asset;
            return asset;
        }

        /// <summary>A blank engine asset of the type, named after the location (a TextAsset gets the raw file's text when there is one).</summary>
        public static UnityEngine.Object Placeholder(Type type, string name)
        {
            UnityEngine.Object o;
            if (type == typeof(TextAsset))
            {
                var p = RawPath(name);
                o = new TextAsset(p != null ? File.ReadAllText(p) : "");
            }
            else o = Make(type.IsAbstract || type == typeof(UnityEngine.Object) ? typeof(ScriptableObject) : type, Path.GetFileName(name));
            o.name = Path.GetFileName(name);
            return o;
        }

        /// <summary>An instance by the type's static Placeholder(name, ...) when it has one, else by its plainest
        /// constructor (defaults, the name for a string, 1 for numbers, null for objects).</summary>
        static UnityEngine.Object Make(Type type, string name)
        {
            var ph = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "Placeholder" && type.IsAssignableFrom(m.ReturnType));
            if (ph != null) return (UnityEngine.Object)ph.Invoke(null, Args(ph.GetParameters(), name));
            var ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .OrderBy(c => c.GetParameters().Any(p => !p.HasDefaultValue && !Simple(p.ParameterType)) ? 1 : 0)
                .ThenBy(c => c.GetParameters().Length);
            foreach (var c in ctors)
            {
                try { return (UnityEngine.Object)c.Invoke(Args(c.GetParameters(), name)); }
                catch (TargetInvocationException) { }
            }
            return (UnityEngine.Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        }

        static bool Simple(Type t) => t == typeof(string) || t.IsPrimitive || t.IsEnum;

        static object[] Args(ParameterInfo[] ps, string name) => ps.Select(p =>
            p.HasDefaultValue ? p.DefaultValue
            : p.ParameterType == typeof(string) ? name
            : p.ParameterType == typeof(bool) ? false
            : p.ParameterType.IsPrimitive ? System.Convert.ChangeType(1, p.ParameterType)
            : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType)
            : null).ToArray();
    }
}
