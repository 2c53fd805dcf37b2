using UnityEngine;

/// <summary>
/// Lazy MonoBehaviour singleton. The first read of Instance finds the scene's T, or creates a
/// GameObject named after T that carries one. It declares no Awake, Start or OnDestroy, so
/// subclasses keep their own; a subclass may clear Instance when it is torn down.
/// </summary>
public class MonoSinglton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            // A destroyed instance compares equal to null, so it is looked up again.
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return _instance;
        }
        protected set
        {
            _instance = value;
        }
    }
}
