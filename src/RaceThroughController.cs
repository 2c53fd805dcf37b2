/*
 * Sets up the race scene. Once base resources have loaded, it shows either the new-player guide
 * or, after three seconds, the voice preview page with a microphone permission check.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RaceThroughController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it refers to the live controller only while this
    /// scene object exists.
    /// </summary>
    public static RaceThroughController Instance;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        InteractiveAlwaysController.LoadResource(this.transform);
        SceneLoad.LoadBaseResource();
    }

    public void SceneBaseSourceDidLoaded()
    {
        int raceTime = PlayerData_BeforeClassGame.Instance.stuInfo.gameStartTimeStamp;
        int waitTime = PlayerData_BeforeClassGame.Instance.gameConfig.gameWaitTime;
        double systemCurrentTime = HotUpdate.Utils.TimeUtils.getCurrentTime() - GameConfig.patchTime;
        // The guide is skipped when the current time, after subtracting GameConfig.patchTime, is
        // later than raceTime + waitTime - 7. For example, raceTime 1000 and waitTime 60 give a
        // cutoff of 1053, so at 1054 only a log line is written.
        if (systemCurrentTime > (raceTime + waitTime) - 7)
        {
            CommonData.WriteIntoTxt("竞赛新手引导展示时间马上开始不展示" + "raceTime:" + raceTime.ToString() + ",waitTime:" + waitTime.ToString() + ",systemCurrentTime:" + systemCurrentTime.ToString(), true);
            return;
        }
        //判断，如果是新用户，则展示新手引导，如果是老用户，则展示语音挖矿菜单页
        if (RaceThrougnCacheTools.RaceNewPlayer())
        {
            CanvasMaskController.Instance.showNewGuide();

        }
        else
        {
            StartCoroutine(DelayShowVoicePreView());
        }
    }

    IEnumerator DelayShowVoicePreView()
    {
        yield return new WaitForSeconds(3);
        VoiceInteractEventData voiceEventData = new VoiceInteractEventData();
        voiceEventData.interactType = VoiceInteractType.VoiceInteractType_Preview;
        voiceEventData.pageNum = 1;
        EventManager.instance.SendEvent(GameEvent.VoiceInteractShow, new System.Collections.Generic.List<object> { voiceEventData });

            PermissionBean bean = new PermissionBean()
            {
                permissionType = (int)PermissionType.Microphone,
                description = "闯关过程中需要使用麦克风，请打开麦克风权限",
                forcePermission = false,
                actionType = (int)PermissionActionType.Check
            };
            CanvasMaskController.Instance.CheckPermission(bean, (result) =>
            {
            });
    }

    public void OnDestroy()
    {
        Instance = null;
    }
}
