using YooAsset;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UniFramework.Singleton;
using System;

public class SceneManager : MonoSinglton<SceneManager>
{


    /// <summary>
    /// Load scene.
    /// </summary>
    /// <param name="sceneAssetName"> As Unity scene name or path. If null,loading empty scene </param>
    public void LoadScene(string sceneAssetName = null)
    {
        StartCoroutine (LoadSceneCortinue(sceneAssetName));
    }

    /// <summary>
    /// 卸载场景
    /// </summary>
    /// <param name="unloadCallBack"></param>
    public void UnLoadScene(Action<bool> unloadCallBack)
    {
        StartCoroutine(UnloadSceneCortuinue(unloadCallBack));
    }

    /// <summary>
    /// 加载场景的协程
    /// </summary>
    /// <param name="sceneName"></param>
    /// <returns></returns>
    IEnumerator<object> LoadSceneCortinue(string sceneName = null)
    {
        // A null name loads the empty scene.
        if (sceneName == null)
            sceneName = GameScene.EmptyScene.ToString();

        //加载场景
        yield return YooAssets.LoadSceneAsync(sceneName, LoadSceneMode.Single, false);


        //卸载剩余资源包
        var defaultPackage = YooAssets.GetPackage(ResPackageName.DefaultPackage.ToString());
        defaultPackage.UnloadUnusedAssets();
    }

    /// <summary>
    /// 卸载完成，解锁上锁操作
    /// </summary>
    /// <param name="unloadCallBack"></param>
    /// <returns></returns>
    IEnumerator<object> UnloadSceneCortuinue(Action<bool> unloadCallBack)
    {
        // 加载空场景,确保之前场景完成生命周期
        var emptySceneHandle = YooAssets.LoadSceneAsync(GameScene.EmptyScene.ToString());
        yield return emptySceneHandle;
        // 强制清理未使用资源
        var defaultPackage = YooAssets.GetPackage(ResPackageName.DefaultPackage.ToString());
        // This unloads every asset in the default package, including any still in use, so the
        // callback reports completion only afterwards.
        defaultPackage.ForceUnloadAllAssets();

        unloadCallBack?.Invoke(true);

    }


    /// <summary>
    /// 保证对象在场景切换时不被释放
    /// </summary>
    private void Awake()
    {
        DontDestroyOnLoad(this);
    }
}
