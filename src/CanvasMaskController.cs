/*
 * Manages a canvas that holds the new-user guide, the voice-submit guide, tip popups and a
 * permission alert, and exposes itself through a static Instance. When the race reconnects or
 * students reach their start positions, GameStartClearMask hides the guide and, in preview mode,
 * ends the voice interaction. hideNewGuide hides the guide, opens the voice interaction in preview
 * mode and then asks for microphone permission. CheckPermission asks PermissionManager for the
 * permission. If the status is not OK it shows one cached AlertPanel, and the caller's callback
 * learns whether the user went on to the permission settings or cancelled.
 * ClearPermissionCacheData removes that panel and the manager's cache, so each check starts
 * without a leftover alert.
 */
using HotUpdate;
using HotUpdate.Tools;
using HotUpdate.UI.Common.bean;
using HotUpdate.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

public class CanvasMaskController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDisable, so it is null while the controller is disabled even
    /// though the object still exists; hideNewGuide calls CheckPermission through it.
    /// </summary>
    public static CanvasMaskController Instance;
    private GameObject permissionPanel;
    private GameObject newVoiceRecGuidePanel;

    public Button testModeBtn;
    // Start is called before the first frame update
    void Start()
    {
        // The returned value is discarded here.
        DebugConfig.isDebug();
    }

    private void OnEnable()
    {
        EventManager.instance.AddEvent(GameEvent.RaceReconnection, GameStartClearMask);

        EventManager.instance.AddEvent(GameEvent.StudentsAreInPositionStart, GameStartClearMask);
    }


    private void OnDisable()
    {
        // The same method handlers as in OnEnable, so these removals match them.
        EventManager.instance.RemoveEventFunc(GameEvent.RaceReconnection, GameStartClearMask);
        EventManager.instance.RemoveEventFunc(GameEvent.StudentsAreInPositionStart, GameStartClearMask);
        Instance = null;
    }
    private void Awake()
    {
        Instance = this;
    }
    
    public void showNewGuide()
    {
        // Forwards to the RaceNewGuideController on this same GameObject, without the null check
        // that hideNewGuide makes.
        transform.GetComponent<RaceNewGuideController>().showNewGuide();
    }

    public void hideNewGuide()
    {
        var newGuideController = transform.GetComponent<RaceNewGuideController>();
        if (newGuideController != null)
        {
            newGuideController.hideNewGuide();
        }
        // Preview is the same VoiceInteractType that GameStartClearMask checks before it ends the
        // voice interaction.
        VoiceInteractEventData interactEventData = new VoiceInteractEventData();
        interactEventData.interactType = VoiceInteractType.VoiceInteractType_Preview;
        interactEventData.pageNum = 1;
        EventManager.instance.SendEvent(GameEvent.VoiceInteractShow, new List<object>() { interactEventData });
        PermissionBean permissionBean = new PermissionBean
        {
            permissionType = (int)PermissionType.Microphone,
            description = "闯关过程中需要使用麦克风，请打开麦克风权限",
            forcePermission = false,
            actionType = (int)PermissionActionType.Check
        };
        // The permission is requested without forcing it, and the empty callback ignores whether
        // it ends up granted.
        Instance.CheckPermission(permissionBean, (result) => { });
    }

    /**
     * 展示语音提交成功新手引导
     */
    public void ShowVoiceRecGuidePanel()
    {
        // Returns when the cache tool reports false, so neither the panel nor the audio appears.
        if(!RaceThrougnCacheTools.RaceVoiceRecNewUserGuide())
        {
            return;
        }
        AssetOperationHandle handle = GameConfig.package.LoadAssetSync<GameObject>("VoiceInteractGuide");
        if (handle != null && handle.AssetObject != null)
        {
            // The instance is kept so HideVoiceRecGuidePanel can destroy it.
            this.newVoiceRecGuidePanel = handle.InstantiateSync(transform);
        }
        // The guide audio plays even when the panel asset failed to load.
        MonoSinglton<AudioManager>.Instance.PlayCommonAudio("voice_submit_guide", 0);


    }

    /**
     * 隐藏语音提交成功新手引导
     */
    public void HideVoiceRecGuidePanel()
    {
        if (this.newVoiceRecGuidePanel != null)
        {
            Destroy(this.newVoiceRecGuidePanel);
            this.newVoiceRecGuidePanel = null;
        }
        // Audio is stopped even when no guide panel exists.
        MonoSinglton<AudioManager>.Instance.stopPlay();

    }

    /// <summary>
    /// 展示tip提示
    /// </summary>
    /// <param name="info">提示文字信息</param>
    /// <param name="interval">提示时长</param>
    /// <param name="isDestroy">是否销毁游戏</param>
    public void ShowTips(string info, float interval = 1.0f, bool isDestroy = false)
    {
        // Each call creates a new TipsPanel under this canvas; how long it stays depends on
        // interval and isDestroy, which go to TipsPanel.
        AssetOperationHandle handle = GameConfig.package.LoadAssetSync<GameObject>("TipsPanel");
        if (handle != null && handle.AssetObject != null)
        {
            var tipsPanel = handle.InstantiateSync(transform).GetComponent<TipsPanel>();
            if (tipsPanel != null)
            {
                tipsPanel.ShowTips(info, interval, isDestroy);
            }
        }
    }
    /**
     * 检查权限
     */
    public void CheckPermission(PermissionBean permissionBean_, Action<bool> callBack)
    {
        // Removes any alert left from an earlier check before a new request starts.
        ClearPermissionCacheData();
        // The same description string is passed for both text parameters of GetPermission.
        MonoSinglton<PermissionManager>.Instance.GetPermission(permissionBean_.permissionType, permissionBean_.description, permissionBean_.description, (result) =>
        {
            // A null result is only logged, and the caller's callback is never invoked.
            if (result == null)
            {
                CommonData.WriteIntoTxt($"权限逻辑 ：结果异常 返回结果为空", true);
            }
            else
            {
                PermissionBean resultPermissionBean = result as PermissionBean;
                // Any status other than OK is treated as denied.
                if (resultPermissionBean.authorStatus != ApiMivivexPC.Data.PermissionAuthorStatus.OK)
                {
                    // The result arrives asynchronously, so a panel may already exist here; it is
                    // reused rather than stacked.
                    if (permissionPanel == null)
                    {
                        permissionPanel = GameConfig.package.LoadAssetSync<GameObject>("AlertPanel").InstantiateSync(transform);
                    }
                    CommonData.WriteIntoTxt($"权限逻辑 ：展示弹窗提示", true);
                    permissionPanel.GetComponent<AlertPanel>().RefreshPermissionPanel(permissionBean_, (isSure) =>
                    {
                        // Confirming shows the standalone microphone error tip for 3 seconds and
                        // then waits for the PC permission settings to report back.
                        TipsPanel.Instance.ShowTips(GameLocalizable.MicroError_Tip_Stanalone, 3, false);

                        MonoSinglton<PermissionManager>.Instance.WaitPCPermissionSetting((permisssion) =>
                        {
                            CommonData.WriteIntoTxt("等待权限设置返回了结果", true);
                            ClearPermissionCacheData();
                            // Reports true whatever value WaitPCPermissionSetting returns.
                            callBack?.Invoke(true);
                        });
                    }, () =>
                    {
                        // On cancel the caller hears false before the panel is removed.
                        callBack?.Invoke(false);
                        ClearPermissionCacheData();
                    });
                }
                else
                {
                    callBack?.Invoke(true);
                }
            }
        });
    }
    private void ClearPermissionCacheData()
    {
        // PermissionManager's cache is cleared only when a panel existed, so a check that never
        // showed the alert leaves that cache alone.
        if (permissionPanel != null)
        {
            Destroy(permissionPanel);
            permissionPanel = null;
            MonoSinglton<PermissionManager>.Instance.ClearCacheData();
        }
    }

    private void GameStartClearMask(List<object> data)
    {
        CommonData.WriteIntoTxt("更新新手引导状态====", true);
        // Unity's overloaded == makes this null after the component is destroyed, which guards
        // against events that still fire.
        if (this == null || transform == null)
            return;
        var newGuideController = transform.GetComponent<RaceNewGuideController>();
        if (newGuideController != null)
        {
            newGuideController.hideNewGuide();
            // Guide audio is stopped only when a guide controller is present.
            MonoSinglton<AudioManager>.Instance.stopPlay();
        }

        // Only in preview mode is the voice interaction ended, with a single null payload.
        if (RaceConfigManager.currentAnswerPanelType == (int)VoiceInteractType.VoiceInteractType_Preview)
        {
            CommonData.WriteIntoTxt("不处理语音测评相关逻辑", true);
            ClearPermissionCacheData();
            EventManager.instance.SendEvent(GameEvent.VoiceInteractEnded, new List<object>() { null });
        }
    }

    //展示切换测试模式面板
    private void ShowTestPanel()
    {
        AssetOperationHandle handle = GameConfig.package.LoadAssetSync<GameObject>("TestModePanel");
        if (handle != null && handle.AssetObject != null)
        {
            handle.InstantiateSync(transform);
        }
        else
        {
            // On a failed load nothing is instantiated and only an error is logged.
            DebugLogger.LogError("加载失败");
        }
        
    }
}
