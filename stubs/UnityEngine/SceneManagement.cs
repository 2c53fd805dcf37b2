// Stands in for UnityEngine.SceneManagement: the active scene's name and roots. Scene loads themselves are done
// by the YooAsset stand-in through Player.UnloadScene/Activate; LoadScene here does the same with no view.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly string sceneName;
        public Scene(string name) { sceneName = name; }
        public string name => sceneName;
        public string path => sceneName == null ? null : "Assets/Scenes/" + sceneName + ".unity";
        public bool IsValid() => sceneName != null;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects() => new List<GameObject>(Player.SceneRoots).ToArray();
        public static bool operator ==(Scene a, Scene b) => a.sceneName == b.sceneName;
        public static bool operator !=(Scene a, Scene b) => a.sceneName != b.sceneName;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => sceneName?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;
        public static Scene GetActiveScene() => new Scene(Player.sceneName);
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            var old = GetActiveScene();
            if (mode == LoadSceneMode.Single) { Player.UnloadScene(); sceneUnloaded?.Invoke(old); }
            Player.sceneName = sceneName;
            NotifyLoaded(sceneName, mode);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadScene(sceneName, mode);
            return new AsyncOperation(true);
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName) => new AsyncOperation(true);
        public static AsyncOperation UnloadSceneAsync(Scene scene) => new AsyncOperation(true);
        // Stand-in API: the scene loader calls this once a scene's objects are in place.
        public static void NotifyLoaded(string sceneName, LoadSceneMode mode)
        {
            var prev = GetActiveScene();
            Player.sceneName = sceneName;
            sceneLoaded?.Invoke(GetActiveScene(), mode);
            if (mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(prev, GetActiveScene());
        }
    }
}
