using HotUpdate;
using HotUpdate.Tools;
using HotUpdate.UI.Common.bean;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using YooAsset;

/// <summary>
/// Top-level canvas that holds the Return prefab; Instance is cleared on destroy.
/// </summary>
public class CanvasTopManager : MonoBehaviour
{
    public static CanvasTopManager Instance;


    private void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // The asset loads asynchronously, so the Return button appears some frames after Start.
        GameConfig.package.LoadAssetAsync<GameObject>("Return").Completed += (handle) =>
        {
            Instantiate((GameObject)handle.AssetObject,transform);
        };
    }


    public void OnDestroy()
    {
        Instance = null;
    }
}
