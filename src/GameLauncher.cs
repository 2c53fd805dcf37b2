using System.Collections;
using UniFramework.Singleton;
using UnityEngine;
using YooAsset;

/// <summary>
/// Starts the game: the asset package, the config tables, the bridge to the host app, then the game
/// flow (ProcessManager), which asks the host for its launch data and loads the scene it names.
/// </summary>
public class GameLauncher : MonoBehaviour
{
    private IEnumerator Start()
    {
        YooAssets.Initialize();
        var package = YooAssets.CreatePackage(GameConfig.packageName);
        YooAssets.SetDefaultPackage(package);
        yield return package.InitializeAsync(new OfflinePlayModeParameters());

        // ConfManager's Awake loads the config tables.
        gameObject.AddComponent<ConfManager>();
        MonoSinglton<NativeManager>.Instance.Init();

        UniSingleton.Initialize();
        UniSingleton.CreateSingleton<ProcessManager>();
        ProcessManager.Instance.Run();
    }
}
