/*
 * Drives the always-visible overlay of the race game: the return button with its exit
 * confirmation, the coin counter, the answer button, rotating wait tips, and the compensation
 * red-packet flow when a game ends or the class switches. LoadResource instantiates the view
 * asynchronously and uses SendMessage to wire the button listeners. After that, EventManager
 * events toggle the widgets. The flags isHonourCompensate, isSwitchType and switchType are shared
 * by the end-of-game, class-switch and reward-closed handlers. Together they decide whether
 * closing the reward reloads the BeforeClassGame scene or quits to native with the stored close
 * type.
 */
using BeforClassGame.Interaction.net;
using Google.Protobuf;
using HotUpdate.UI.BeforeClassGame.Interaction.bean;
using Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

/// <summary>
/// 活动area UI相关功能,结算,左上角答题和金币,一些提示等
/// </summary>
public class InteractiveAlwaysController : MonoSinglton<InteractiveAlwaysController>
{
    [Header("准备")]
    public GameObject leftReturn;
    public GameObject jinbi;
    public Text jinbiValue;
    public GameObject answer;
    public Text tipsText;
    /// <summary>
    /// Counts seconds while the tip text is enabled. It returns to 0 each time it reaches 5, so a
    /// new tip appears about every five seconds.
    /// </summary>
    private float changeTextTimer = 0; //提示tips
    private GameObject permissionPanel;//退出弹框
    /// <summary>
    /// Set before the compensation request goes out, not when the reply arrives, so a second
    /// trigger during an in-flight request cannot start another. Nothing on this instance resets
    /// it.
    /// </summary>
    private bool isHonourCompensate = false;//是否已经调用补偿红包接口
    /// <summary>
    /// Set by HonourCompensateValue and read by RewardResultValue to choose a native quit over a
    /// scene reload.
    /// </summary>
    private bool isSwitchType = false;//是否是红包中切换游戏引起的退出
    /// <summary>
    /// Holds a ToKClose value as an int. It stays at its previous value (initially 0) when the
    /// switch message had no content.
    /// </summary>
    private int switchType;//切换的类型
    public static void LoadResource(Transform transform)
    {
        // The load is asynchronous, so the view exists only once Completed fires, not when this
        // method returns.
        GameConfig.package.LoadAssetAsync<GameObject>("InteractiveAlwaysView").Completed += (handle) =>
        {
            GameObject interactive = UnityEngine.Object.Instantiate((GameObject)handle.AssetObject, transform);
            // SendMessage reaches getInteractiveDisplayStatus on the new object, which initialises
            // that instance's listeners and coin text.
            interactive.SendMessage("getInteractiveDisplayStatus", 1);//获取互动状态
        };
    }
    /// <summary>
    /// Each call appends another set of click listeners, because InitListener uses AddListener.
    /// </summary>
    void getInteractiveDisplayStatus(int state)
    {
        ShowPrepareView();
        jinbiValue.text = "0";
    }

    private void Update()
    {
        // While the main scene is inactive, the tip timer does not advance.
        if (!GameConfig.mainscene_active) return;
        if (tipsText != null && tipsText.enabled)
        {
            changeTextTimer += Time.deltaTime;
            // At 60 fps the timer passes 5 after about 300 frames, then restarts at 0 and drops
            // any overshoot.
            if (changeTextTimer >= 5)
            {
                changeTextTimer = 0;
                // With an empty tip list, the timer still resets but the text stays unchanged.
                if (PlayerData_BeforeClassGame.Instance.gameConfig.waitTips.Count > 0)
                {
                    // The integer Random.Range excludes its maximum, so the index stays within
                    // 0..Count-1.
                    var randomIndex = UnityEngine.Random.Range(0, PlayerData_BeforeClassGame.Instance.gameConfig.waitTips.Count);
                    tipsText.text = "tips：" + PlayerData_BeforeClassGame.Instance.gameConfig.waitTips[randomIndex];
                }
            }
        }
    }

    /// <summary>
    /// Each handler added here is removed in OnDisable, so a disabled overlay receives none of
    /// these events. Keep both lists in step.
    /// </summary>
    private void OnEnable()
    {
        EventManager.instance.AddEvent(GameEvent.IrcClassSwitchNativeToUnity, HonourCompensateValue);
        EventManager.instance.AddEvent(GameEvent.StudentsAreInPositionEnd, StudentsAreInPositionEndValue);
        EventManager.instance.AddEvent(GameEvent.ReachTheEndGameStart, ReachTheEndGameStart);
        EventManager.instance.AddEvent(GameEvent.EndGameTimeStart, EndGameTimeStart);
        EventManager.instance.AddEvent(GameEvent.UpdateCoin, UpdateCoin);
        EventManager.instance.AddEvent(GameEvent.RaceReconnection, RaceReconnection);
        EventManager.instance.AddEvent(GameEvent.HideRewardResult, RewardResultValue);
        EventManager.instance.AddEvent(GameEvent.EndGameTimeEnd, EndGameTimeEndValue);
        EventManager.instance.AddEvent(GameEvent.ClearAllResource, ClearAllResourceValue);
    }

    private void OnDisable()
    {
        EventManager.instance.RemoveEventFunc(GameEvent.IrcClassSwitchNativeToUnity, HonourCompensateValue);
        EventManager.instance.RemoveEventFunc(GameEvent.StudentsAreInPositionEnd, StudentsAreInPositionEndValue);
        EventManager.instance.RemoveEventFunc(GameEvent.ReachTheEndGameStart, ReachTheEndGameStart);
        EventManager.instance.RemoveEventFunc(GameEvent.EndGameTimeStart, EndGameTimeStart);
        EventManager.instance.RemoveEventFunc(GameEvent.UpdateCoin, UpdateCoin);
        EventManager.instance.RemoveEventFunc(GameEvent.RaceReconnection, RaceReconnection);
        EventManager.instance.RemoveEventFunc(GameEvent.HideRewardResult, RewardResultValue);
        EventManager.instance.RemoveEventFunc(GameEvent.EndGameTimeEnd, EndGameTimeEndValue);
        EventManager.instance.RemoveEventFunc(GameEvent.ClearAllResource, ClearAllResourceValue);
    }
    //游戏结束
    private void EndGameTimeEndValue(List<object> data)
    {
        CommonData.WriteIntoTxt("隐藏always UI", true);
        // Every direct child is hidden before the compensation check runs.
        foreach (Transform item in transform)
        {
            item.gameObject.SetActive(false);
        }
        // The children are hidden for every end event, but a request follows only for a forced end
        // in the player's group.
        GetIRCEndGameTimeEnd(data);
    }

    //到达终点
    private void ReachTheEndGameStart(List<object> data)
    {
        CommonData.WriteIntoTxt("闯关成功", true);
        jinbi.SetActive(false);
        answer.SetActive(false);
        leftReturn.SetActive(false);
    }
    //结束倒计时开始
    private void EndGameTimeStart(List<object> data)
    {
        // isReached is read at the moment the countdown starts. A player already at the finish
        // gets spectator layout with coins hidden; others keep the coin counter.
        if (RaceGameManager._instance.isReached)
        {
            CommonData.WriteIntoTxt("观战模式,加载左上角排行", true);
            jinbi.SetActive(false);
            answer.SetActive(false);
        }
        else
        {
            CommonData.WriteIntoTxt("倒计时开始，本人还未到终点", true);
            jinbi.SetActive(true);
            answer.SetActive(false);
        }
    }
    //更新金币数量
    private void UpdateCoin(List<object> data)
    {
        if (data != null)
        {
            // data[0] must be a boxed int. An empty list or another type throws here.
            int value = (int)data[0];
            jinbiValue.text = value.ToString();
        }
    }

    //长连接断连重连
    private void RaceReconnection(List<object> data)
    {
        // Both calls lead to the same layout: coins shown, answer and tips hidden.
        StudentsAreInPositionEndValue(data);
        StudentsAreInPositionStartValue();
    }
    private void StudentsAreInPositionEndValue(List<object> data)
    {
        StudentsAreInPositionStartValue();
    }

    private void StudentsAreInPositionStartValue()
    {
        jinbi.SetActive(true);
        answer.SetActive(false);
        tipsText.gameObject.SetActive(false);
    }

    //初始化
    void ShowPrepareView()
    {
        InitListener();
    }

    void InitListener()
    {
        // Both confirm and cancel destroy the dialog and clear permissionPanel, so a stale
        // reference is not reused on the next click.
        leftReturn.GetComponent<Button>().onClick.AddListener(delegate ()
        {//退出游戏
            // The load and instantiate are synchronous, so the panel exists before
            // RefreshPermissionPanel is called.
            permissionPanel = GameConfig.package.LoadAssetSync<GameObject>("AlertPanel").InstantiateSync(CanvasTopManager.Instance.transform);
            permissionPanel.GetComponent<AlertPanel>().RefreshPermissionPanel(new PermissionBean()
            {
                description = "确定退出闯关",
                forcePermission = false,
                cancelContent = "取消",
                sureContent = "确定"
            }, isSure =>
            {//确定退出
                if (permissionPanel != null)
                {
                    Destroy(permissionPanel);
                    permissionPanel = null;
                }
                // The leave message goes to native before the log entry and the scene load.
                SendLeaveChatSubRoom();
                MonoSinglton<LogManager>.Instance.LogRaceSnoEvent("103", "click", "", "", "", "1", 0, 0);
                CommonData.WriteIntoTxt("退出游戏场景=========InteractiveAlways==========11", true);
                MonoSinglton<SceneManager>.Instance.LoadScene("BeforeClassGame");
            }, () =>
            {//关闭弹框
                if (permissionPanel != null)
                {
                    Destroy(permissionPanel);
                    permissionPanel = null;
                }
            });
        });

        answer.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            VoiceInteractEventData voiceInteractData = new VoiceInteractEventData();
            voiceInteractData.interactType = VoiceInteractType.VoiceInteractType_Preview;
            // The handler only raises VoiceInteractShow with a preview-type payload; listeners of
            // that event do the display.
            EventManager.instance.SendEvent(GameEvent.VoiceInteractShow, new List<object> { voiceInteractData });
        });
    }

    //游戏强制结束时，调用补偿红包接口
    void GetIRCEndGameTimeEnd(List<object> data)
    {
        // Invalid casts or indexing inside this block are caught and ignored, so bad input ends
        // the flow with no result.
        try
        {
            if (data != null && data[0] != null)
            {
                ircmessage_sc_game game = (ircmessage_sc_game)data[0];
                // All three must hold: the message is for the player's own group, the end was
                // forced, and no compensation has been requested yet.
                if (game != null && game.groupId == PlayerData_BeforeClassGame.Instance.stuInfo.groupId && game.isForce && !isHonourCompensate)
                {
                    isHonourCompensate = true;
                    //补偿红包接口
                    if (!GameResultRanking.isShowRanking) RedRainNet.getHonourCompensate(sc =>
                    {
                        CommonData.WriteIntoTxt("游戏结束前一分钟-补偿红包接口完毕", true);
                        // A reply with at least one box removes children named like
                        // InteractiveDisplayView and opens the reward view. Otherwise the scene
                        // reloads at once.
                        if (sc != null && sc.data != null && sc.data.boxList.Count > 0)
                        {
                            CommonData.WriteIntoTxt("游戏结束-补偿红包接口有奖励", true);
                            //删除红包
                            foreach (Transform item in transform)
                            {
                                if (item != null && !string.IsNullOrEmpty(item.name) && item.name.Contains("InteractiveDisplayView"))
                                {
                                    Destroy(item.gameObject);
                                }
                            }
                            GameConfig.package.LoadAssetAsync<GameObject>("RewardResult").Completed += (handle) =>
                            {
                                GameObject rewardResult = UnityEngine.Object.Instantiate((GameObject)handle.AssetObject, transform);
                                // The "InteractiveAlways" tag comes back through HideRewardResult,
                                // where RewardResultValue matches it.
                                rewardResult.SendMessage("getRewardResultData", new RewardResultData("InteractiveAlways", (int)ResultModel.HONOUR, sc.data.boxList));//打开红包
                            };
                        }
                        else
                        {
                            CommonData.WriteIntoTxt("游戏结束-补偿红包接口无奖励", true);
                            CommonData.WriteIntoTxt("退出游戏场景=========InteractiveAlways==========222", true);
                            MonoSinglton<SceneManager>.Instance.LoadScene("BeforeClassGame");
                        }
                    });
                }
            }
        }
        catch (Exception)
        {
        }
    }
    //红包关闭时，退出游戏
    void RewardResultValue(List<object> data)
    {
        // data[0] must be a string tag. Other tags, raised by other reward views, are ignored.
        string name = (string)data[0];
        if (!string.IsNullOrEmpty(name) && name.Equals("InteractiveAlways"))
        {
            // When a class switch came first, closing the reward quits to native with the stored
            // close type.
            if (isSwitchType)
            {
                BeforeClassQuitGame(switchType);
            }
            else
            {
                CommonData.WriteIntoTxt("退出游戏场景=========InteractiveAlways==========333", true);
                MonoSinglton<SceneManager>.Instance.LoadScene("BeforeClassGame");
            }
        }
    }
    //切换课程前补偿红包
    void HonourCompensateValue(List<object> data)
    {
        CommonData.WriteIntoTxt("闯关游戏-补偿红包开始", true);
        if (data != null && data[0] != null)
        {
            ircmessage_sc_class_switch content = (ircmessage_sc_class_switch)data[0];
            // A key equal to the beforeClassGame value as a string gives CLOSE; any other key
            // gives LESSON.
            switchType = content.key == ((int)IrcClassSwitchNativeToUnityType.beforeClassGame).ToString() ? (int)ToKClose.CLOSE : (int)ToKClose.LESSON;
        }
        // This is set even when data was null, leaving switchType unchanged.
        isSwitchType = true;
        //补偿红包接口
        if (!isHonourCompensate)
        {
            isHonourCompensate = true;
            if (!GameResultRanking.isShowRanking) RedRainNet.getHonourCompensate(sc =>
            {
                CommonData.WriteIntoTxt("闯关游戏-补偿红包接口完毕", true);
                if (sc != null && sc.data != null && sc.data.boxList.Count > 0)
                {
                    CommonData.WriteIntoTxt("闯关游戏-补偿红包接口有奖励", true);
                    //删除红包
                    foreach (Transform item in transform)
                    {
                        if (item != null && !string.IsNullOrEmpty(item.name) && item.name.Contains("InteractiveDisplayView"))
                        {
                            Destroy(item.gameObject);
                        }
                    }
                    GameConfig.package.LoadAssetAsync<GameObject>("RewardResult").Completed += (handle) =>
                    {
                        GameObject rewardResult = UnityEngine.Object.Instantiate((GameObject)handle.AssetObject, transform);
                        rewardResult.SendMessage("getRewardResultData", new RewardResultData("InteractiveAlways", (int)ResultModel.HONOUR, sc.data.boxList));//打开红包
                    };
                }
                else
                {
                    CommonData.WriteIntoTxt("闯关游戏-补偿红包接口无奖励", true);
                    // With no boxes, no reward view will raise HideRewardResult, so the quit
                    // happens here.
                    BeforeClassQuitGame(switchType);
                }
            });
            else
            {
                BeforeClassQuitGame(switchType);
            }
        }
        else
        {
            BeforeClassQuitGame(switchType);
        }
    }
    void BeforeClassQuitGame(int closeType)
    {
        // The payload carries UNITY_QUIT_GAME, the close type and a scene tag made from the
        // current scene name plus a fixed suffix.
        var javaStr = new unityToNative_QuitGame { type = (int)NativeToUnity.UNITY_QUIT_GAME, closeType = closeType, sceneTag = GameConfig.scene_name + "_RaceTrough" }.SaveToString();
        NativeManager.QuitGame(javaStr);
    }
    void SendLeaveChatSubRoom()
    {
        var roomId = PlayerData_BeforeClassGame.Instance.roomId;
        var groupId = PlayerData_BeforeClassGame.Instance.stuInfo.groupId;
        var stuId = PlayerData_BeforeClassGame.Instance.stuInfo.stuId;
        // This reuses the join message type with online set to false, together with the room,
        // group and student ids.
        joinChatSubRoom_cs leaveMessage = new joinChatSubRoom_cs { roomId = roomId, groupId = groupId, stuId = stuId, online = false, type = (int)MessageTypes.MSG_itemRaceStuBase };
        CommonData.WriteIntoTxt(CommonData.GetTime() + " 离开聊天室消息：" + leaveMessage.SaveToString(), true);
        NativeManager.SendNativeCommonMessage(GameApiConfig.LeaveChatSubRoomAPI, leaveMessage.SaveToString());
    }
    void ClearAllResourceValue(List<object> data)
    {
        // Destroying the overlay's GameObject also triggers OnDisable, which unregisters the
        // handlers.
        OnDestory();
    }
    //销毁该界面
    public void OnDestory()
    {
        if (transform != null)
        {
            Destroy(transform.gameObject);
        }
    }
}
