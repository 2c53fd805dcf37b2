/*
 * State-machine node that, on entering, asks native code for scene data and loads the configured
 * scene once the callback arrives.
 */
using System.Collections;
using UnityEngine;
using UniFramework.Machine;
using UniFramework.Event;
using StaticConfig;
using YooAsset;
using HotUpdate.Tools;
using UniFramework.Singleton;

/// <summary>
/// 流程：初始化
/// </summary>
class FsmPetCultivate : IStateNode
{
    private StateMachine _machine;
    void IStateNode.OnCreate(StateMachine machine)
    {
        _machine = machine;
    }
    void IStateNode.OnEnter()
    {
        UniSingleton.StartCoroutine(Prepare());
    }
    void IStateNode.OnUpdate()
    {
    }
    void IStateNode.OnExit()
    {
    }

    private IEnumerator Prepare()
    {
        // The callback's argument is ignored; only its arrival triggers loading
        // GameConfig.scene_name.
        NativeManager.GetNativeSceneData((object callBack) => {
            MonoSinglton<SceneManager>.Instance.LoadScene(GameConfig.scene_name);
        });
        yield return null;
    }
}
