/*
 * Shows and tears down a single voice-answer exercise under this object in response to game
 * events. Start subscribes ShowVoiceInteract to two show events and routes the many end,
 * state-change and close events to VoiceInteractEnded; OnDisable removes them. Showing raises a
 * mask, loads the prefab, flushes cached voice submissions and hands the event data to its
 * controller. Ending stops the controller and audio, drops the mask and destroys the instance.
 * RaceConfigManager.currentAnswerPanelType holds the shown exercise type and is reset to -1 on end
 * and on destroy.
 */
using System.Collections.Generic;
using DG.Tweening;
using HotUpdate.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using YooAsset;

public class VoiceInteractManager : MonoBehaviour
{
    public GameObject rectMask;
    private GameObject voiceInteractObj;

    private void Start()
    {
        EventManager.instance.AddEvent(GameEvent.EnterAnswerAreaStart, ShowVoiceInteract);
        EventManager.instance.AddEvent(GameEvent.EnterAnswerAreaEnd, VoiceInteractEnded);

        EventManager.instance.AddEvent(GameEvent.VoiceInteractShow, ShowVoiceInteract);
        EventManager.instance.AddEvent(GameEvent.VoiceInteractEnded, VoiceInteractEnded);
        EventManager.instance.AddEvent(GameEvent.StudentsAreInPositionStart, VoiceInteractEnded);
        EventManager.instance.AddEvent(GameEvent.EndGameStateEnd, VoiceInteractEnded);
        
        EventManager.instance.AddEvent(GameEvent.IrcClassSwitchNativeToUnity, VoiceInteractEnded);
        
        //关闭任务喝彩动画直接关闭语音答题展示
        EventManager.instance.AddEvent(GameEvent.CloseRaceGame, VoiceInteractEnded);
    }

    private void OnDisable()
    {
        EventManager.instance.RemoveEventDirectly(GameEvent.EnterAnswerAreaStart);
        EventManager.instance.RemoveEventDirectly(GameEvent.EnterAnswerAreaEnd);
        EventManager.instance.RemoveEventDirectly(GameEvent.VoiceInteractShow);
        EventManager.instance.RemoveEventDirectly(GameEvent.VoiceInteractEnded);
        EventManager.instance.RemoveEventDirectly(GameEvent.StudentsAreInPositionStart);
        EventManager.instance.RemoveEventDirectly(GameEvent.EndGameStateEnd);
        //关闭任务喝彩动画直接关闭语音答题展示
        EventManager.instance.RemoveEventDirectly(GameEvent.CloseRaceGame);
        // This call removes only this handler by reference, while the calls above clear each event
        // through RemoveEventDirectly.
        EventManager.instance.RemoveEventFunc(GameEvent.IrcClassSwitchNativeToUnity, VoiceInteractEnded);
    }

    void ShowVoiceInteract(List<object> data)
    {
        // The first event argument must be a VoiceInteractEventData; anything else makes the call
        // a no-op.
        VoiceInteractEventData eventData = data[0] as VoiceInteractEventData;
        if (eventData == null) return;
        
        // Preview exercises are skipped when the game has ended or starts too soon; all other
        // types go ahead.
        if (eventData.interactType == VoiceInteractType.VoiceInteractType_Preview && !canShowPreViewInteract()) return;
        // 遮罩
        if (rectMask != null)
        {
            rectMask.SetActive(true);
        }

        AssetOperationHandle handle = GameConfig.package.LoadAssetSync<GameObject>("VoiceInteract");
        // Only one instance exists at a time. A second show request while one is open falls to the
        // else branch and keeps the current instance.
        if (handle != null && handle.AssetObject != null && voiceInteractObj == null)
        {
            voiceInteractObj = handle.InstantiateSync(transform);
            VoiceInteractController voiceInteractController = voiceInteractObj.GetComponent<VoiceInteractController>();
            if (voiceInteractController == null)
            {
                CommonData.WriteIntoTxt("语音答题异常结构，缺少VoiceInteractController组件", true);
                return;
            }
            //发送语音答题缓存
            // Cached voice submissions are flushed before the new exercise starts.
            MonoSinglton<NetCacheManager>.Instance.SendCacheNetWithKeyType(NetCacheManager.CacheKeyType.CacheKeyType_VoiceSubmit);
            //赋值语音答题类型
            RaceConfigManager.currentAnswerPanelType = (int)eventData.interactType;
            voiceInteractController.LoadVoiceInteractUI(eventData);
            CommonData.WriteIntoTxt("语音答题展示成功====================", true);
            return;
        }
        else
        {
            CommonData.WriteIntoTxt("VoiceInteract prefab error", true);
            // The mask raised above stays only over an exercise that is open; with none, the end
            // handler below would never take it down.
            if (rectMask != null && voiceInteractObj == null)
            {
                rectMask.SetActive(false);
            }
        }

        // This line is reached only from the else branch, because the success path returns above.
        CommonData.WriteIntoTxt(string.Format("开始展示语音互动，类型33:{0}", eventData.interactType), true);
    }

    void VoiceInteractEnded(List<object> data)
    {
        // The type is reset even when nothing is shown, so any end event clears it.
        RaceConfigManager.currentAnswerPanelType = -1;
        if (voiceInteractObj == null) return;
        CommonData.WriteIntoTxt("结束展示语音互动", true);
        VoiceInteractController controller = voiceInteractObj.GetComponent<VoiceInteractController>();
        if (controller != null)
        {
            controller.ForceStopVoiceInteract();
        }

        AudioManager.Instance.stopPlay();
        CanvasMaskController.Instance.HideVoiceRecGuidePanel();
        if (rectMask != null)
        {
            rectMask.SetActive(false);
        }

        if (voiceInteractObj != null)
        {
            Destroy(voiceInteractObj);
            voiceInteractObj = null;
        }
    }

    private bool canShowPreViewInteract()
    {
        // A gameStatus of 2 blocks the preview outright.
        if (PlayerData_BeforeClassGame.Instance.stuInfo.gameStatus == 2) return false;
        
        int start = PlayerData_BeforeClassGame.Instance.stuInfo.gameStartTimeStamp;
        int waitTime = PlayerData_BeforeClassGame.Instance.gameConfig.gameWaitTime;
        // The current time is offset by GameConfig.patchTime and then truncated to int below.
        double currentTimeStamp = TimeUtils.getCurrentTime() - GameConfig.patchTime;

        // A remaining wait below 3 blocks the preview. For example, start 1000 and wait 60 with
        // current 1058 leave 2, so the method returns false; current 1050 leaves 10 and passes.
        if (start + waitTime - (int)currentTimeStamp < 3)
            return false;

        return true;
    }

    private void OnDestroy()
    {
        RaceConfigManager.currentAnswerPanelType = -1;
    }
}
