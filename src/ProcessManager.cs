/*
 * Starts the game flow once and drives it every frame. Run builds a state machine whose only node
 * is FsmPetCultivate and starts it. The singleton's update hook then ticks that machine.
 */
using UnityEngine;
using UniFramework.Event;
using UniFramework.Singleton;
using UniFramework.Machine;

/// <summary>
/// 游戏流程管理器
/// </summary>
public class ProcessManager : SingletonInstance<ProcessManager>, ISingleton
{
    private bool _isRun = false;
    private UniFramework.Event.EventGroup _eventGroup = new UniFramework.Event.EventGroup();
    private StateMachine _machine;

    void ISingleton.OnCreate(System.Object createParam)
    {

    }
    void ISingleton.OnDestroy()
    {
        _eventGroup.RemoveAllListener();
    }
    void ISingleton.OnUpdate()
    {
        if (_machine != null)
        {
            _machine.Update();
        }
    }

    /// <summary>
    /// 开启游戏流程
    /// </summary>
    public void Run()
    {
        // _isRun is never reset here, so later calls only log a warning and the first machine
        // keeps running.
        if (_isRun == false)
        {
            _isRun = true;
            Debug.Log($"开启游戏流程...");

            // 创建状态机
            _machine = new StateMachine(this);
            _machine.AddNode<FsmPetCultivate>();
            _machine.Run<FsmPetCultivate>();

        }
        else
        {
            Debug.LogWarning($"补丁更新已经正在进行中!");
        }
    }
}
