/*
 * Shows a reward box that plays an appear animation and then loops idle, and opens either on a
 * button press or on its own after three seconds. Both routes go through OpenBox. OpenBox cancels
 * the pending auto-open and checks the shared BeforeCalssGameConfig.boxOpened flag, so only the
 * first open goes ahead, then sends the open request. On success it loads and instantiates the
 * reward view and closes the panel three seconds later through an event; on failure it closes the
 * panel at once. Each stage sends a log record through SendBoxLogData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BeforeClassGame.Interaction;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;
using SpineController;
using YooAsset;
using Protocol;
using HotUpdate.UI.BeforeClassGame.Interaction.bean;

public class BoxPanel : MonoBehaviour
{
    public Button openBoxBtn;
    public GameObject boxObj;

    /// <summary>
    /// Handle of the auto-open timer; OpenBox stops and clears it, so a tap cancels the automatic
    /// open.
    /// </summary>
    private Coroutine delayBoxCoroutine;

    private Spine.AnimationState.TrackEntryDelegate completeDelegate;

    private GameObject rewardResult;
    private void Start()
    {
        SendBoxLogData("start", "100.1", 1);
        rewardResult = this.transform.Find("RewardResult").gameObject;
        openBoxBtn.onClick.AddListener(() =>
        {
            OpenBox(false);
        });

        SkeletonAnimationHandle skeleHandler = boxObj.GetComponent<SkeletonAnimationHandle>();
        skeleHandler.PlayAnimationForState("appear",0,false);

        SkeletonGraphic skelten = boxObj.GetComponent<SkeletonGraphic>();
        // The handler removes itself on its first Complete, so only the end of the appear
        // animation switches to looping idle, and the idle loop's own completions do not trigger
        // it again.
        completeDelegate = delegate (TrackEntry trackEntry)
        {
            skelten.AnimationState.Complete -= completeDelegate;
            skeleHandler.PlayAnimationForState("idle", 0, true);
        };
        skelten.AnimationState.Complete += completeDelegate;
        delayBoxCoroutine = StartCoroutine(AutoOpenBox(3f));
        SendBoxLogData("show", "100.2", 2);
    }

    private void OpenBox(bool autoOpen)
    {
        if (delayBoxCoroutine != null)
        {
            StopCoroutine(delayBoxCoroutine);
            delayBoxCoroutine = null;
        }
        
        // 如果已经打开 直接返回
        if (BeforeCalssGameConfig.boxOpened)
        {
            // The flag is static, not per panel, and is set just below, before the request is
            // sent. Once it is set, later taps or the timer do nothing, and nothing in this class
            // clears it.
            return;
        }
        
        // 开启宝箱状态
        BeforeCalssGameConfig.boxOpened = true;
        LogLiveExtraData_cn extraData_Cn = new LogLiveExtraData_cn();
        // The type records how the box was opened: "0" for the timer and "1" for a tap.
        if (autoOpen)
        {
            extraData_Cn.type = "0";
        }
        else
        {
            extraData_Cn.type = "1";
        }
        MainPetNet.MainPetOpenBox_cs(delegate (mainpetsignbox_sc sc, bool success)
        {
            string exp = "";
            // 打开宝箱
            if (success)
            {
                // 成功掉sc 并打开相应的宝箱 UI， 并且展示 奖励物品的遍历
                GameConfig.package.LoadAssetAsync<GameObject>("RewardResult").Completed += delegate (AssetOperationHandle handle)
                {
                    boxObj.gameObject.SetActive(false);
                    rewardResult.SetActive(true);
                    GameObject.Instantiate(handle.AssetObject as GameObject, rewardResult.transform).SendMessage("getRewardResultData",
                        new RewardResultData("", 1, sc.data.boxList));
                    // 3 秒后关闭
                    StartCoroutine(SendMessageToClosePanel());
                };
                // exp is set straight away, before the asset load completes, so the submit log
                // reports success without waiting for the reward view.
                exp = "Y";
            }
            else
            {
                // When the request fails, the box is hidden and the panel is closed at once.
                boxObj.gameObject.SetActive(false);
                EventManager.instance.SendEvent(GameEvent.RefreshBeforeClassPanel, new List<object> { UIManager.PanelType.PetBoxPanel, false });
                exp = "N";
            }
            // One submit log goes out per request, carrying Y or N and the open type.
            SendBoxLogData("submit", "100.3", 1, exp, extraData_Cn);
        });
    }
    private IEnumerator SendMessageToClosePanel()
    {
        yield return new WaitForSeconds(3f);
        EventManager.instance.SendEvent(GameEvent.RefreshBeforeClassPanel, new List<object> { UIManager.PanelType.PetBoxPanel, false });
    }

    private IEnumerator AutoOpenBox(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // 超时点击开箱
        OpenBox(true);
    }

    /// <summary>
    /// Builds a Class_box log record. exp and extra are filled only when supplied, so the start and
    /// show logs carry neither.
    /// </summary>
    private void SendBoxLogData(String logType, String sno, int actionType, String exp = null, LogLiveExtraData_cn extraData_Cn = null)
    {

        LogLiveData_cn data = new LogLiveData_cn();
        data.eventtype = "Class_box";
        data.sno = sno;
        data.stable = "1";
        data.logType = logType;
        if (exp != null)
        {
            data.ex = exp;
        }
        if(extraData_Cn != null)
        {
            data.extra = extraData_Cn;
        }
        data.type = actionType;
        MonoSinglton<LogManager>.Instance.SendLiveSnoLog(data);
    }
}
