// Stand-in for UniFramework.Singleton: UniSingleton (a driver object that updates the singletons each frame
// and runs their coroutines), SingletonInstance<T> and ISingleton.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniFramework.Singleton
{
    public interface ISingleton
    {
        void OnCreate(object createParam);
        void OnUpdate();
        void OnDestroy();
    }

    public abstract class SingletonInstance<T> where T : class, ISingleton
    {
        static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null) Debug.LogError($"{typeof(T)} is not created. Use {nameof(UniSingleton.CreateSingleton)} create.");
                return _instance;
            }
        }

        protected SingletonInstance()
        {
            if (_instance != null) throw new Exception($"{typeof(T)} instance already created.");
            _instance = this as T;
        }
    }

    /// <summary>The MonoBehaviour that drives UniSingleton (kept by DontDestroyOnLoad).</summary>
    public class UniSingletonDriver : MonoBehaviour
    {
        void Update()
        {
            UniSingleton.Update();
        }
    }

    public static class UniSingleton
    {
        sealed class Wrapper
        {
            public ISingleton singleton;
            public int priority;
        }

        static readonly List<Wrapper> _wrappers = new List<Wrapper>();
        static bool _isInitialize;
        static GameObject _driver;
        static MonoBehaviour _behaviour;

        public static void Initialize()
        {
            if (_isInitialize) throw new Exception($"{nameof(UniSingleton)} is initialized !");
            _isInitialize = true;
            _driver = new GameObject($"[{nameof(UniSingleton)}]");
            _behaviour = _driver.AddComponent<UniSingletonDriver>();
            UnityEngine.Object.DontDestroyOnLoad(_driver);
            Debug.Log($"{nameof(UniSingleton)} initalize !");
        }

        internal static void Update()
        {
            foreach (var w in _wrappers.ToArray())
                w.singleton.OnUpdate();
        }

        public static T CreateSingleton<T>(int priority = 0) where T : class, ISingleton => CreateSingleton<T>(null, priority);

        public static T CreateSingleton<T>(object createParam, int priority = 0) where T : class, ISingleton
        {
            if (priority < 0) throw new Exception("The priority can not be negative");
            if (Contains<T>()) throw new Exception($"Module is already existed : {typeof(T)}");
            if (priority == 0)
            {
                int min = 0;
                foreach (var w in _wrappers) if (w.priority < min) min = w.priority;
                priority = _wrappers.Count == 0 ? 0 : min - 1;
            }
            T module = (T)Activator.CreateInstance(typeof(T), true);
            var wrapper = new Wrapper { singleton = module, priority = priority };
            wrapper.singleton.OnCreate(createParam);
            _wrappers.Add(wrapper);
            _wrappers.Sort((a, b) => b.priority.CompareTo(a.priority));
            return module;
        }

        public static bool Contains<T>() where T : class, ISingleton
        {
            foreach (var w in _wrappers)
                if (w.singleton.GetType() == typeof(T)) return true;
            return false;
        }

        public static Coroutine StartCoroutine(IEnumerator coroutine) => _behaviour.StartCoroutine(coroutine);
    }
}
