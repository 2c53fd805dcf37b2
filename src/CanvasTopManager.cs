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

    private AssetOperationHandle returnHandle;

    private void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // The asset loads asynchronously, so the Return button appears some frames after Start.
        // Its handle is kept until this canvas is destroyed.
        GameConfig.package.LoadAssetAsync<GameObject>("Return").Completed += (handle) =>
        {
            returnHandle = handle;
            Instantiate((GameObject)handle.AssetObject,transform);
        };
    }


    public void OnDestroy()
    {
        Instance = null;
        returnHandle?.Release();
    }
}
