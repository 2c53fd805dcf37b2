/*
 * Owns the race scene's exit button. A click loads and instantiates an AlertPanel that asks for
 * confirmation. Confirming tears the panel down, tells the native side to leave the chat sub-room,
 * logs the click, sends CloseRaceGame and loads the BeforeClassGame scene; cancelling only tears
 * the panel down. The button is also switched back on when the race reaches the end or the end
 * countdown starts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

// 退出游戏 在比赛前可以点击 在比赛中到结束点后 游戏结束页面中，都包含退出功能
public class ReturnController : MonoSinglton<ReturnController>
{
    [Header("准备")]
    public GameObject leftReturn;

    // 权限弹窗物体
    private GameObject permissionPanel;
    private void Start()
    {

        // Each click creates a new panel and asset handle, and the callbacks capture that click's
        // handle so each release matches its own load.
        leftReturn.GetComponent<Button>().onClick.AddListener(() =>
        {

            // Instantiated under the top canvas so it sits above the race UI. Its handle is released
            // with the panel.
            AssetOperationHandle handle = GameConfig.package.LoadAssetSync<GameObject>("AlertPanel");
            permissionPanel = handle.InstantiateSync(CanvasTopManager.Instance.transform);
            permissionPanel.GetComponent<AlertPanel>().RefreshPermissionPanel(new PermissionBean()
            {
                description = "确定退出闯关",
                forcePermission = false,
                cancelContent = "取消",
                sureContent = "确定"
            }, (isSure) =>
            {
                // Cleanup runs first, so the panel's destruction and the handle's release are
                // requested before the scene change below.
                if (permissionPanel != null)
                {
                    Destroy(permissionPanel);
                    permissionPanel = null;
                    handle.Release();
                }

                // 发送消息通知原生退出游戏回答界面
                SendLeaveChatSubRoom();
                MonoSinglton<LogManager>.Instance.LogRaceSnoEvent("103", "click", "", "", "", "1");
                // Listeners of CloseRaceGame run before the scene load is requested.
                EventManager.instance.SendEvent(GameEvent.CloseRaceGame, new List<object> { });
                CommonData.WriteIntoTxt("退出游戏场景=========RetureContrller==========00");
                MonoSinglton<SceneManager>.Instance.LoadScene("BeforeClassGame");
            }, () =>
            {
                if (permissionPanel != null)
                {
                    Destroy(permissionPanel);
                    permissionPanel = null;
                    handle.Release();
                }
            });
        });
    }


    /// <summary>
    /// Builds the leave message with online set to false and the room, group and student ids from
    /// PlayerData_BeforeClassGame, then logs it with a timestamp and hands it to the native layer.
    /// </summary>
    private void SendLeaveChatSubRoom()
    {
        joinChatSubRoom_cs joinChatSubRoom_cs = new joinChatSubRoom_cs()
        {
            roomId = PlayerData_BeforeClassGame.Instance.roomId,
            groupId = PlayerData_BeforeClassGame.Instance.stuInfo.groupId,
            stuId = PlayerData_BeforeClassGame.Instance.stuInfo.stuId,

            online = false,
            type = (int)MessageTypes.MSG_itemRaceStuBase,
        };

        CommonData.WriteIntoTxt(CommonData.GetTime() + " 离开聊天室消息：" + joinChatSubRoom_cs.SaveToString());
        NativeManager.SendNativeCommonMessage(GameApiConfig.LeaveChatSubRoomAPI, joinChatSubRoom_cs.SaveToString());
    }
    private void OnEnable()
    {
        // Paired with OnDisable; both events re-enable the exit button, whatever hid it before.
        EventManager.instance.AddEvent(GameEvent.ReachTheEndGameStart, ReachTheEndGameStart);
        EventManager.instance.AddEvent(GameEvent.EndGameTimeStart, EndGameTimeStart);
    }

    private void OnDisable()
    {
        EventManager.instance.RemoveEventFunc(GameEvent.ReachTheEndGameStart, ReachTheEndGameStart);
        EventManager.instance.RemoveEventFunc(GameEvent.EndGameTimeStart, EndGameTimeStart);
    }

    private void ReachTheEndGameStart(List<object> data)
    {
        leftReturn.SetActive(true);
    }

    private void EndGameTimeStart(List<object> data)
    {
        leftReturn.SetActive(true);
    }

}
