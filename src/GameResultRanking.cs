/*
 * Shows the end-of-race ranking, which LoadResource instantiates and then sends the list to
 * through SendMessage. Rows are added one at a time: each one loads a GameResultItem, fills it and
 * scales it up from zero over 0.16 seconds, and the next row starts when that tween completes. A
 * 10-second countdown and the Close button both lead to onDestroy, which ends the ranking, leaves
 * the chat subroom and loads the BeforeClassGame scene. The static isShowRanking is true while the
 * ranking is open.
 */
using DG.Tweening;
using HotUpdate;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

public class GameResultRanking : MonoBehaviour
{

    public GameObject content;
    public GameObject Close;
    //倒计时预制体
    [SerializeField]
    private GameObject CountDown;
    private Tween yTween;
    private List<RankListResp.RankListItem> currentList;
    /// <summary>
    /// Shared by the chain of load callbacks; it advances only after a row is filled, and the chain
    /// stops when it reaches the list count.
    /// </summary>
    private int index = 0;

    /// <summary>
    /// Also used as the tween's duration, read as 10 before the tween starts changing it.
    /// </summary>
    private int countdownTime = 10;

    //是否展示排行榜（断线重连用）
    public static bool isShowRanking = false;

    public static void LoadResource(Transform transform, List<RankListResp.RankListItem> currentList)
    {
        GameConfig.package.LoadAssetAsync<GameObject>("GameResultRanking").Completed += (handle) =>
        {
            Instantiate((GameObject)handle.AssetObject, transform).SendMessage("getGameResultRanking", currentList);
        };
    }


    public void getGameResultRanking(List<RankListResp.RankListItem> currentList)
    {
        isShowRanking = true;
        //初始化监听事件
        InitListener();
        this.currentList = currentList;
        AddGameResultItem();
        //开启定时倒计时
        StartCountdown();
        MonoSinglton<LogManager>.Instance.LogRaceSnoEvent("102.2", "receive", "", "", "", "");
    }
    //添加数据
    private void AddGameResultItem()
    {
        // With a null or empty list no rows appear, but the countdown still closes the panel.
        if (currentList == null || index >= currentList.Count)
        {
            return;
        }
        GameConfig.package.LoadAssetAsync<GameObject>("GameResultItem").Completed += (handle) =>
        {
            GameObject item = Instantiate((GameObject)handle.AssetObject, content.transform);
            item.SendMessage("getResponseData", currentList[index]);
            index++;
            item.transform.localScale = Vector3.zero;
            item.transform.DOScale(1, 0.16f).onComplete = () =>
            {
                //定时添加数据
                AddGameResultItem();
            };
        };
    }

    private void InitListener()
    {
        // The countdown's Kill in onDestroy does not fire its OnComplete, so a click does not
        // close the panel a second time through the tween.
        Close.GetComponent<Button>().onClick.AddListener(() => {

            onDestroy();
        });
    }


    /// <summary>
    /// 开启倒计时
    /// </summary>
    private void StartCountdown()
    {
        // Tweens the integer from 10 to 0 over 10 seconds, and the label updates as it goes.
        yTween = DOTween.To(() => countdownTime, (x) => countdownTime = x, 0, countdownTime).OnUpdate(() => {            
            CountDown.GetComponent<Text>().text = countdownTime + "s后自动关闭";
        }).OnComplete(() => {            
            //关闭排行榜
            onDestroy();
        });
    }

    /// <summary>
    /// Called by name from the button and the countdown, not as Unity's OnDestroy message, and it
    /// does not destroy this object itself.
    /// </summary>
    private void onDestroy()
    {
        if(yTween != null)
        {
            yTween.Kill();
        }
        isShowRanking = false;
        EventManager.instance.SendEvent(GameEvent.ResultRankEnd, new List<object>() {  });
        CommonData.WriteIntoTxt("退出游戏场景=========Rank===========onDestroy");
        SendLeaveChatSubRoom();
        MonoSinglton<SceneManager>.Instance.LoadScene("BeforeClassGame");
    }
    /// <summary>
    /// 离开聊天室
    /// </summary>
    private void SendLeaveChatSubRoom()
    {
        // The join message type is reused with online set to false to say the student is leaving.
        joinChatSubRoom_cs send_package = new joinChatSubRoom_cs
        {
            roomId = PlayerData_BeforeClassGame.Instance.roomId,
            groupId = PlayerData_BeforeClassGame.Instance.stuInfo.groupId,
            stuId = PlayerData_BeforeClassGame.Instance.stuInfo.stuId,
            online = false,
            type = (int)MessageTypes.MSG_itemRaceStuBase,
        };
        CommonData.WriteIntoTxt($"{CommonData.GetTime()} 离开聊天室消息：{send_package.SaveToString()}");
        NativeManager.SendNativeCommonMessage(GameApiConfig.LeaveChatSubRoomAPI, send_package.SaveToString());
    }

    /// <summary>
    /// 监听清理场景资源
    /// </summary>
    private void OnEnable()
    {
        EventManager.instance.AddEvent(GameEvent.ClearAllResource, ClearAllResourceValue);
    }

    /// <summary>
    /// 取消监听 清理场景资源
    /// </summary>
    private void OnDisable()
    {
        EventManager.instance.RemoveEventFunc(GameEvent.ClearAllResource, ClearAllResourceValue);
    }

    private void ClearAllResourceValue(List<object> data)
    {
        OnDestory();
    }

    /// <summary>
    /// Runs on ClearAllResource and destroys this object directly, without the scene change in
    /// onDestroy.
    /// </summary>
    public void OnDestory()
    {
        if (transform != null)
        {
            Destroy(transform.gameObject);
        }
    }
}
