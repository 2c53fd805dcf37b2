/*
 * Caches parsed static config tables by path. Load creates a T, reads the text through the given
 * loader, the stored loader or Resources, sets append, calls Trans and stores the result under its
 * path. A path that is already cached is skipped. Clear and ClearAll remove entries and call each
 * config's Clear. Init empties the cache, and the two-argument Init also sets the root path and
 * loader.
 */
using System;
namespace StaticConfig {
    /// <summary>
    /// 基础的静态配置抽象类
    /// </summary>
    public abstract class BaseConfig {
        /// <summary>
        /// When false, a config's Parse may drop the tables it parsed earlier, as PetLevelCfg does;
        /// when true, new tables are kept alongside them.
        /// </summary>
        public bool append;

        public abstract string GetConfigKey();

        public abstract void Trans(string json, string key);

        public abstract void Clear();
    }

    public abstract class BaseConfigs {
        /// <summary>
        /// Subclasses hide this with a typed list, declared with new, so that JsonUtility fills in
        /// typed rows.
        /// </summary>
        public System.Collections.Generic.List<BaseConfigVO> data;
    }

    /// <summary>
    /// 静态配置数据抽象实体
    /// </summary>
    public class BaseConfigVO {
    }

    /// <summary>
    /// 静态配置管理类
    /// </summary>
    public class ConfigManger {

        //静态配置缓存(fileName,data)
        static System.Collections.Generic.Dictionary<string, BaseConfig> _configCache = new System.Collections.Generic.Dictionary<string, BaseConfig>();

        static string _rootPath;

        static IConfigLoader _loader = null;

        /// <summary>
        /// 静态配置的根路径
        /// </summary>
        public static string RootPath => _rootPath;

        /// <summary>
        /// Keeps the current root path and loader, and only empties the cache.
        /// </summary>
        public static void Init() {
            ClearAll();
        }

        public static void Init(string rootPath, IConfigLoader loader) {
            _rootPath = rootPath;
            _loader = loader;
            ClearAll();
        }

        /// <summary>
        /// 读取静态配置数据
        /// 读取后的数据不会被释放
        /// </summary>
        /// <typeparam name="T">读取后的静态数据结构类型</typeparam>
        /// <param name="path">要读取的静态数据相对于Resources目录下的相对路径,不包含根路径</param>
        public static void Load<T>(string path, IConfigLoader loader, bool append = false) {
            // The path itself is the cache key, so loading the same path again does not re-read or
            // re-parse it.
            if (_configCache.ContainsKey(path)) {
                UnityEngine.Debug.Log(path + "已经在缓存中.");
                return;
            }

            // T needs a public parameterless constructor and must derive from BaseConfig;
            // otherwise configBase is null and the lines below throw.
            var obj = System.Activator.CreateInstance<T>();

            var configBase = obj as BaseConfig;
            // This overload uses only the loader passed in and ignores _loader.
            string json = loader.LoadTextAsset(path);
            configBase.append = append;
            configBase.Trans(json, path);

            _configCache[path] = configBase;
        }
        public static void Load<T>(string path, bool append = false) {
            if (_configCache.ContainsKey(path)) {
                UnityEngine.Debug.Log(path + "已经在缓存中.");
                return;
            }

            var obj = System.Activator.CreateInstance<T>();

            var configBase = obj as BaseConfig;
            string json = null;
            if (_loader != null) {
                json = _loader.LoadTextAsset(path);
            } else {
                // Without a loader, path is a Resources-relative asset name; a missing asset makes
                // Load return null, and .text then throws.
                json = UnityEngine.Resources.Load<UnityEngine.TextAsset>(path).text;
            }
            configBase.append = append;
            configBase.Trans(json, path);

            _configCache[path] = configBase;
        }

        /// <summary>
        /// Every path is loaded with append true, so several files for one type add up instead of
        /// replacing each other. For example, {"A","B"} with addRootPath loads RootPath+"A" and
        /// then RootPath+"B".
        /// </summary>
        public static void Load<T>(string[] paths, bool addRootPath = false) {
            for (int i = 0; i < paths.Length; i++) {
                if (addRootPath) {
                    Load<T>(RootPath + paths[i], true);
                }
                else {
                    Load<T>(paths[i], true);
                }
            }
        }

        public static void Clear(BaseConfig config) {
            // Removes by the config's own key, which for PetLevelCfg is the last path it parsed.
            _configCache.Remove(config.GetConfigKey());
            config.Clear();
        }

        /// <summary>
        /// 清空缓存中的指定数据体
        /// </summary>
        /// <param name="path">要清空的静态数据路径（相对Resources目录下的相对路径,不包含根路径）</param>
        public static void Clear(string path) {
            if (_configCache.ContainsKey(path)) {
                BaseConfig obj = _configCache[path];
                // A null entry is left in the cache and nothing is cleared.
                if (obj == null) {
                    return;
                }
                _configCache.Remove(path);
                obj.Clear();
            }
        }



        /// <summary>
        /// 清除缓存中的所有数据体
        /// </summary>
        public static void ClearAll() {
            // Each entry is cleared before the cache is emptied; the entries' Clear methods must
            // not change _configCache while it is being enumerated.
            foreach (string path in _configCache.Keys) {
                if (path != null) {
                    _configCache[path].Clear();
                }
            }

            _configCache.Clear();
        }
    }
}
