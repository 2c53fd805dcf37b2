// Stands in for UnityEngine.SceneManagement: LoadSceneMode. Scene loads themselves are done by the YooAsset
// stand-in through Player.UnloadScene/Activate.

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
}
