/*
 * Runs the networked side of a boat race on one scene object, with most shared state kept on
 * RaceGameManager._instance and in static RaceConfigManager fields. OnEnable subscribes handlers
 * to game events. A successful map load reads level geometry and the speed JSON, builds the
 * players, and then joins the sub chat room. Frame-sync messages queued by SetPlayersPos are
 * applied to remote players one per LateUpdate while the race runs. Online, offline and reconnect
 * notices restore or blink players and may poll the game report. At the end the ranking is
 * fetched, players are placed on an award podium, and StageRankEnd is raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using HotUpdate.UI.Common.bean;
using Protocol;
using Sirenix.Utilities;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using YooAsset;

/// <summary>
/// Single-scene manager reached through the static Instance; other code can call IrcFramePos to
/// build the outgoing sync message and SetPlayersPos to feed incoming ones.
/// </summary>
public class RaceIRCManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake and reset to null in OnDestroy, so it is null before the object wakes and
    /// after it is destroyed.
    /// </summary>
    public static RaceIRCManager Instance;
    
    public List<string> destroyCoinsName = new List<string>();
    /// <summary>
    /// Incoming frame-sync messages. SetPlayersPos fills it and LateUpdate drains one per frame,
    /// and only while gameStart is true and gameStop is false.
    /// </summary>
    public Queue<PbMessage.ClientMessage> IrcFramePosQueue = new Queue<PbMessage.ClientMessage>();
    /// <summary>
    /// Online-state payloads waiting to be re-raised as RaceIrcOnlineStatus events by
    /// OperatorStateQueue, which spaces them at least 0.8 real seconds apart.
    /// </summary>
    public Queue<System.Object> IrcStatusQueue = new Queue<System.Object>();
    /// <summary>
    /// Counts Update calls since the object started; IrcFramePos stamps it into every outgoing user
    /// entry as FrameIdx.
    /// </summary>
    private int frameIdx=0;

    /// <summary>
    /// Podium prefab instance created in ShowAward's load callback; resultAwardPos below is its
    /// "Pos" child, and GetRanking reparents players under it.
    /// </summary>
    private GameObject resultAward;
    private GameObject resultAwardPos;
    /// <summary>
    /// Built by GetRankingList, one entry per ranking row, and read by GetRanking to seat players
    /// on the podium.
    /// </summary>
    List<RankResult> rankResults;
    /// <summary>
    /// Set when any ranking row has rank 3 or better with finishType 1; ShowAward only builds the
    /// podium when it is true.
    /// </summary>
    private bool hasNo1 = false;
    /// <summary>
    /// Last ranking list received; ShowAward passes it on with StageRankEnd.
    /// </summary>
    List<RankListResp.RankListItem> currentList;
    
    //记录需要回传的数据
    public bool Reconnection_self = false;
    /// <summary>
    /// Copy of the local evalIndex after the reconnect merge in LateUpdate, used there to pick the
    /// answer-area end position.
    /// </summary>
    public int Reconnection_level = 0;
    private Coroutine operatorQueue;
    public void OnDestroy()
    {
        if (transform != null)
        {
            Destroy(transform.gameObject);
        }

        // Clearing the static reference lets callers detect that the manager is gone instead of
        // using a destroyed object.
        Instance = null;
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Anything queued between Awake and Start is dropped by the clears below, so the race
        // starts from empty queues.
        rankResults=new List<RankResult>();
        currentList = new List<RankListResp.RankListItem>();
        IrcFramePosQueue.Clear();
        IrcStatusQueue.Clear();
        // The coroutine loops forever and stops only when the object is disabled or destroyed.
        StartCoroutine(OperatorStateQueue());
    }

    /// <summary>
    /// Paces online-state handling: at most one queued payload is re-sent per 0.8 second tick, so a
    /// burst of notices is spread out rather than handled in one frame.
    /// </summary>
    IEnumerator OperatorStateQueue()
    {
        while (true)
        {
            if (IrcStatusQueue.Count>0)
            {
                object data = IrcStatusQueue.Dequeue();
                CommonData.WriteIntoTxt($"Send RaceIrcOnlineStatus---", true);
                // The payload is wrapped as data[0], which is the shape RaceIrcOnlineStatus casts
                // back to irc_online_status.
                EventManager.instance.SendEvent(GameEvent.RaceIrcOnlineStatus, new List<object> { data });
            }
            // Realtime wait, so the pace does not change with Time.timeScale.
            yield return new WaitForSecondsRealtime(0.8f);
        }
    }

    /// <summary>
    /// CallGetReport marks a GetReport call as pending so repeated online notices start only one
    /// report request. Update clears it after 2 seconds of scaled game time.
    /// </summary>
    float CallGetReportTimer = 0;
    bool CallGetReport = false;

    void Update()
    {
        frameIdx++;
        if (CallGetReport)
        {
    	    // Uses scaled deltaTime, while GetReport itself waits 2 realtime seconds, so the two
    	    // clocks only match when timeScale is 1.
    	    CallGetReportTimer+= Time.deltaTime;
            if (CallGetReportTimer>=2f)
            {
    		    CallGetReportTimer = 0;
                CallGetReport=false;
            }
        }
    }
        
    /// <summary>
    /// Applies at most one queued sync message per frame and only during the race. A message from
    /// another player updates every remote player it mentions. The local player's own message is
    /// used only once after a reconnect, to restore local state. At 60 fps a full backlog of 41
    /// messages takes about 0.7 seconds to drain.
    /// </summary>
    private void LateUpdate()
    {
        if (RaceGameManager._instance.gameStart && !RaceGameManager._instance.gameStop)
        {
            if (IrcFramePosQueue.Count > 0)
            {
                PbMessage.ClientMessage clientMessage = IrcFramePosQueue.Dequeue();
                PbMessage.UserMessage sender = clientMessage.Sender;
                int stuId = sender.StuId;
                // Sender is someone else: their own entry and their view of everyone else are
                // merged into the local copies.
                if (RaceGameManager._instance.stuInfo.stuId != stuId)
                {
                    CommonData.WriteIntoTxt(" 处理队列，  StuId:"  + sender.StuId + "  Pos:" +
                                            sender.Location.X + "  " + sender.Location.Y + "  " + sender.Location.Z +
                                            "  LeftPadding:" + sender.LeftPadding + "  RightPadding:" +
                                            sender.RightPadding + "   CoinNum:" + sender.CoinNum
                                            + "    Level:" + sender.Level
                        , true);
                    // Depth is forced to -20 for every player, ignoring the received Z.
                    Vector3 receivedPos = new Vector3(sender.Location.X, sender.Location.Y, -20);
                    bool LeftPadding = sender.LeftPadding;
                    bool RightPadding = sender.RightPadding;
                    int coinNum = sender.CoinNum;
                    int evalIndex = sender.Level;
                    // Ids missing from otherPlayersDic, such as players not built locally, are
                    // only logged.
                    if (RaceGameManager._instance.otherPlayersDic.ContainsKey(stuId))
                    {
                        PlayerInfo otherPlayer = RaceGameManager._instance.otherPlayersDic[stuId];
                        // Coins and level only ever rise, so an older or out-of-order message
                        // cannot lower them: a local coinNum of 5 stays 5 when a message says 3.
                        if (RaceGameManager._instance.otherPlayersDic[stuId].coinNum < coinNum)
                        {
                            RaceGameManager._instance.otherPlayersDic[stuId].coinNum = coinNum;
                        }

                        if (RaceGameManager._instance.otherPlayersDic[stuId].evalIndex < evalIndex)
                        {
                            RaceGameManager._instance.otherPlayersDic[stuId].evalIndex = evalIndex;
                        }

                        // Position is forward-only: the target is handed to the player's collider
                        // component only if the received y is ahead of where the boat is now, and
                        // only if that collider reference exists.
                        if (otherPlayer.go.transform.localPosition.y < receivedPos.y && otherPlayer.playerCollider)
                        {
                            otherPlayer.playerCollider.SetTargetPosition(receivedPos);
                        }

                        // While the remote player's collider reports isEvalEffect, its paddle
                        // animation is left alone.
                        if (!otherPlayer.go.GetComponent<RaceOtherPlayerCollider>().isEvalEffect)
                        {
                            SkeletonAnimation skeletonAnimation = otherPlayer.player_Boat;
                            // Both paddles play "paddling", left only plays "left-paddling", right
                            // only plays "right-paddling", and neither plays "idle". A new clip
                            // starts only once the current track-0 entry is complete, so each
                            // stroke finishes first. Paddling runs at timeScale 3, and idle at 1
                            // without restarting an idle that is already playing.
                            if (LeftPadding && RightPadding)
                            {
                                if (skeletonAnimation.state.GetCurrent(0).IsComplete)
                                {
                                    skeletonAnimation.state.SetAnimation(0, "paddling", false);
                                    skeletonAnimation.timeScale = 3;
                                }
                            }
                            else if (LeftPadding)
                            {
                                if (skeletonAnimation.state.GetCurrent(0).IsComplete)
                                {
                                    skeletonAnimation.state.SetAnimation(0, "left-paddling", false);
                                    skeletonAnimation.timeScale = 3;
                                }
                            }
                            else if (RightPadding)
                            {
                                if (skeletonAnimation.state.GetCurrent(0).IsComplete)
                                {
                                    skeletonAnimation.state.SetAnimation(0, "right-paddling", false);
                                    skeletonAnimation.timeScale = 3;
                                }
                            }
                            else
                            {
                                if (skeletonAnimation.state.GetCurrent(0).IsComplete&&skeletonAnimation.state.GetCurrent(0).Animation.Name!="idle")
                                {
                                    skeletonAnimation.state.SetAnimation(0, "idle", false);
                                    skeletonAnimation.timeScale = 1;
                                }
                            }
                        }
                    }
                    else
                    {
                        CommonData.WriteIntoTxt($"Player {stuId} not found in otherPlayersDic, otherPlayersDic has" +
                                                RaceGameManager._instance.otherPlayersDic.Count + "个人", true);
                    }

                    // Others holds the sender's local view of the remaining players. Each entry
                    // except the local player goes through the same forward-only and max-only
                    // rules, so views from several senders combine into the furthest position and
                    // highest counts seen.
                    foreach (var otherNode in clientMessage.Others)
                    {
                        if (otherNode.StuId != RaceGameManager._instance.stuInfo.stuId)
                        {
                            Vector3 otherNodeReceivedPos =
                                new Vector3(otherNode.Location.X, otherNode.Location.Y, -20);
                            bool otherLeftPadding = otherNode.LeftPadding;
                            bool otherRightPadding = otherNode.RightPadding;
                            int otherCoinNum = otherNode.CoinNum;
                            int otherEvalIndex = otherNode.Level;
                            if (RaceGameManager._instance.otherPlayersDic.ContainsKey(otherNode.StuId))
                            {
                                PlayerInfo otherPlayer = RaceGameManager._instance.otherPlayersDic[otherNode.StuId];
                                if (RaceGameManager._instance.otherPlayersDic[otherNode.StuId].coinNum < otherCoinNum)
                                {
                                    RaceGameManager._instance.otherPlayersDic[otherNode.StuId].coinNum = otherCoinNum;
                                }

                                if (RaceGameManager._instance.otherPlayersDic[otherNode.StuId].evalIndex <
                                    otherEvalIndex)
                                {
                                    RaceGameManager._instance.otherPlayersDic[otherNode.StuId].evalIndex =
                                        otherEvalIndex;
                                }

                                if (otherPlayer.go.transform.localPosition.y < otherNodeReceivedPos.y &&
                                    otherPlayer.playerCollider)
                                {
                                    otherPlayer.playerCollider.SetTargetPosition(otherNodeReceivedPos);
                                }

                                if (!otherPlayer.go.GetComponent<RaceOtherPlayerCollider>().isEvalEffect)
                                {
                                    SkeletonAnimation skeletonAnimation = otherPlayer.player_Boat;
                                    if (otherLeftPadding && otherRightPadding)
                                    {
                                        if (skeletonAnimation.state.GetCurrent(0).IsComplete)
                                        {
                                            skeletonAnimation.state.SetAnimation(0, "paddling", false);
                                            skeletonAnimation.timeScale = 3;
                                        }
                                    }
                                    else if (otherLeftPadding)
                                    {
                                        if (skeletonAnimation.state.GetCurrent(0).IsComplete)
                                        {
                                            skeletonAnimation.state.SetAnimation(0, "left-paddling", false);
                                            skeletonAnimation.timeScale = 3;
                                        }
                                    }
                                    else if (otherRightPadding)
                                    {
                                        if (skeletonAnimation.state.GetCurrent(0).IsComplete)
                                        {
                                            skeletonAnimation.state.SetAnimation(0, "right-paddling", false);
                                            skeletonAnimation.timeScale = 3;
                                        }
                                    }
                                    else
                                    {
                                        if (skeletonAnimation.state.GetCurrent(0).IsComplete&&skeletonAnimation.state.GetCurrent(0).Animation.Name!="idle")
                                        {
                                            skeletonAnimation.state.SetAnimation(0, "idle", false);
                                            skeletonAnimation.timeScale = 1;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                CommonData.WriteIntoTxt($"Player with ID: {otherNode.StuId} not found in otherPlayersDic.otherPlayersDic has" +
                                                        RaceGameManager._instance.otherPlayersDic.Count + "个人", true);
                            }
                        }
                    }
                }
                else if(Reconnection_self)//断线重连
                {
                    Reconnection_self = false;//捕捉用户自己，不重复
                    PbMessage.UserMessage player = clientMessage.Sender;
                    // coinTotal and reportCoin are raised together so the reported coin count
                    // matches the restored total.
                    if (RaceGameManager._instance.coinTotal < player.CoinNum)
                    {
                        RaceGameManager._instance.coinTotal = player.CoinNum;
                        RaceGameManager._instance.reportCoin = player.CoinNum;
                    }

                    if (RaceGameManager._instance.evalIndex < player.Level)
                    {
                        RaceGameManager._instance.evalIndex = player.Level;
                    }

                    Reconnection_level = RaceGameManager._instance.evalIndex;

                    CommonData.WriteIntoTxt(" 重连 处理队列，  StuId:"  + player.StuId + "  Pos:" + player.Location.X + "  " + player.Location.Y + "  " + player.Location.Z + "  LeftPadding:" + player.LeftPadding + "  RightPadding:" + player.RightPadding + "   CoinNum:" + player.CoinNum+ "    Level:" + player.Level
                        , true);
                    // As for remote players, the restored position is applied only when it is
                    // ahead of the current one.
                    if (RaceGameManager._instance.player.localPosition.y < player.Location.Y)//新的位置更靠前时才刷新位置
                    {
                        // When the level is between 1 and the number of answer areas, a position
                        // short of the end of the last cleared area is pushed up to that end, so
                        // the player is not put back in front of an area already answered. For
                        // example, level 2 with evalEndPos [10, 40, 70] and a reported y of 35
                        // places the player at y 40.
                        if(Reconnection_level>=1&&Reconnection_level <= RaceConfigManager.evalEndPos.Length)
                        {
                            if(player.Location.Y<RaceConfigManager.evalEndPos[Reconnection_level-1])
                            {
                                CommonData.WriteIntoTxt("位置越过答题区，防止重答", true);
                                RaceGameManager._instance.player.localPosition=new Vector3(player.Location.X,RaceConfigManager.evalEndPos[Reconnection_level-1],-20);
                            }
                            else
                            {
                                RaceGameManager._instance.player.localPosition =
                                    new Vector3(player.Location.X, player.Location.Y, -20);
                            }
                        }
                        else
                        {
                            RaceGameManager._instance.player.localPosition =
                                new Vector3(player.Location.X, player.Location.Y, -20);
                        }


                        // A restored position at or past GameOverPos counts as finished. The
                        // player is parked 8 units beyond it, marked reached, and added to
                        // rankList once. Observation then starts with no delay, instead of the 6
                        // used by the EndGameTimeStart handler.
                        if (RaceGameManager._instance.player.localPosition.y >= RaceConfigManager.GameOverPos)
                        {
                            RaceGameManager._instance.player.localPosition = new Vector3(
                                RaceGameManager._instance.player.localPosition.x,
                                RaceConfigManager.GameOverPos + 8, -20);
                            RaceGameManager._instance.isReached = true;
                            RaceGameManager._instance.isOverScreen = true;
                            RaceGameManager._instance.playerInfo_self.isReached = true;

                            if (!PlayerData_BeforeClassGame.Instance.rankList.Contains(GameConfig.stu_id))
                            {
                                PlayerData_BeforeClassGame.Instance.rankList
                                    .Add(GameConfig.stu_id);
                            }

                            CommonData.WriteIntoTxt("rankList:" + string.Join(", ", PlayerData_BeforeClassGame.Instance.rankList), true);

                            RaceConfigManager.ObservatePlayerDelay = 0;
                            CommonData.WriteIntoTxt("ObservatePlayerDelay=0", true);
                            RaceObservationManager._instance.ObservatePlayer();
                        }

                        CommonData.WriteIntoTxt(" 1本人重连位置同步" +
                                                RaceGameManager._instance.player.localPosition.ToString(), true);
                    }


                    // Remote players in the reconnect message differ from the normal path. Their
                    // transform is written directly rather than through the collider, the
                    // answer-area clamp uses the merged level, and the animation is not gated on
                    // isEvalEffect.
                    foreach (var node in clientMessage.Others)
                    {
                        if (node.StuId != RaceGameManager._instance.stuInfo.stuId)
                        {                        
                            CommonData.WriteIntoTxt(" 重连 处理队列，  其他人StuId:"  + node.StuId + "  Pos:" + node.Location.X + "  " + node.Location.Y + "  " + node.Location.Z + "  LeftPadding:" + node.LeftPadding + "  RightPadding:" + node.RightPadding + "   CoinNum:" + node.CoinNum+ "    Level:" + node.Level, true);
                            Vector3 receivedPos = new Vector3(node.Location.X, node.Location.Y, -20);
                            bool LeftPadding = node.LeftPadding;
                            bool RightPadding = node.RightPadding;
                            int coinNum = node.CoinNum;
                            int evalIndex = node.Level;
                            if (RaceGameManager._instance.otherPlayersDic.ContainsKey(node.StuId))
                            {
                                PlayerInfo otherPlayer = RaceGameManager._instance.otherPlayersDic[node.StuId];
                                if (RaceGameManager._instance.otherPlayersDic[node.StuId].coinNum < coinNum)
                                {
                                    RaceGameManager._instance.otherPlayersDic[node.StuId].coinNum = coinNum;
                                }

                                if (RaceGameManager._instance.otherPlayersDic[node.StuId].evalIndex < evalIndex)
                                {
                                    RaceGameManager._instance.otherPlayersDic[node.StuId].evalIndex = evalIndex;
                                }

                                // Read back after the merge, so it is the higher of the local and
                                // received levels.
                                int otherEvalIndex = RaceGameManager._instance.otherPlayersDic[node.StuId].evalIndex;
                                if (otherPlayer.go.transform.localPosition.y < receivedPos.y)
                                {
                                    if(otherEvalIndex>=1 &&  otherEvalIndex <= RaceConfigManager.evalEndPos.Length) {
                                        if (receivedPos.y < RaceConfigManager.evalEndPos[otherEvalIndex - 1])
                                        {
                                            CommonData.WriteIntoTxt(node.StuId + "位置越过答题区，防止重答", true);
                                            otherPlayer.go.transform.localPosition = new Vector3(node.Location.X,
                                                RaceConfigManager.evalEndPos[otherEvalIndex - 1], -20);
                                        }
                                        else
                                        {
                                            otherPlayer.go.transform.localPosition = receivedPos;
                                        }
                                    }
                                    else
                                    {
                                        otherPlayer.go.transform.localPosition = receivedPos;
                                    }
                                }
                                else
                                {
                                    CommonData.WriteIntoTxt(" 重连 处理队列，  其他人StuId:"  + node.StuId+ "不需要更新", true);
                                }

                                SkeletonAnimation skeletonAnimation = otherPlayer.player_Boat;
                                if (LeftPadding && RightPadding)
                                {
                                    if (skeletonAnimation.state.GetCurrent(0).IsComplete)
                                    {
                                        skeletonAnimation.state.SetAnimation(0, "paddling", false);
                                        skeletonAnimation.timeScale = 3;
                                    }
                                }
                                else if (LeftPadding)
                                {
                                    if (skeletonAnimation.state.GetCurrent(0).IsComplete)
                                    {
                                        skeletonAnimation.state.SetAnimation(0, "left-paddling", false);
                                        skeletonAnimation.timeScale = 3;
                                    }
                                }
                                else if (RightPadding)
                                {
                                    if (skeletonAnimation.state.GetCurrent(0).IsComplete)
                                    {
                                        skeletonAnimation.state.SetAnimation(0, "right-paddling", false);
                                        skeletonAnimation.timeScale = 3;
                                    }
                                }
                                else
                                {
                                    if (skeletonAnimation.state.GetCurrent(0).IsComplete&&skeletonAnimation.state.GetCurrent(0).Animation.Name!="idle")
                                    {
                                        skeletonAnimation.state.SetAnimation(0, "idle", false);
                                        skeletonAnimation.timeScale = 1;
                                    }
                                }
                            }
                            else
                            {
                                CommonData.WriteIntoTxt($"OtherPlayer with ID: {node.StuId} not found in otherPlayersDic.otherPlayersDic has" +
                                                        RaceGameManager._instance.otherPlayersDic.Count + "个人", true);
                            }
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Every subscription here has a matching removal in OnDisable; keep the two lists in step, or
    /// a handler can fire on a disabled manager or be added twice on re-enable.
    /// </summary>
    private void OnEnable()
    {
        EventManager.instance.AddEvent(GameEvent.DynamicMapProgress, DynamicMapFinish);
        EventManager.instance.AddEvent(GameEvent.InitPlayersComplete, InitPlayersComplete);
        EventManager.instance.AddEvent(GameEvent.StudentsAreInPositionEnd, GameStart);
        EventManager.instance.AddEvent(GameEvent.EnterAnswerAreaEnd, EvalEnd);
        EventManager.instance.AddEvent(GameEvent.RaceDestroyCoin, RaceDestroyCoin);
        EventManager.instance.AddEvent(GameEvent.RaceOtherPlayerEvalSucceed, RaceOtherPlayerEvalSucceed);
        EventManager.instance.AddEvent(GameEvent.EndGameTimeStart, ObservatePlayer);
        EventManager.instance.AddEvent(GameEvent.GetIRCEndGameTimeEnd, GetIRCEndGameTimeEnd);
        EventManager.instance.AddEvent(GameEvent.EndGameTimeEnd,GameStop);
        EventManager.instance.AddEvent(GameEvent.EndGameStateEnd, ShowAwardPanel);
        EventManager.instance.AddEvent(GameEvent.RaceIrcOnlineState, RaceIrcOnlineState);
        EventManager.instance.AddEvent(GameEvent.RaceIrcOnlineStatus, RaceIrcOnlineStatus);
        EventManager.instance.AddEvent(GameEvent.RaceReconnection, ReConnection);
        EventManager.instance.AddEvent(GameEvent.IrcClassSwitchNativeToUnity,ClassSwitch);
        EventManager.instance.AddEvent(GameEvent.GetRankingList,GetRankingList);
    }

    private void OnDisable()
    {
        EventManager.instance.RemoveEventFunc(GameEvent.DynamicMapProgress, DynamicMapFinish);
        EventManager.instance.RemoveEventFunc(GameEvent.InitPlayersComplete, InitPlayersComplete);
        EventManager.instance.RemoveEventFunc(GameEvent.StudentsAreInPositionEnd, GameStart);
        EventManager.instance.RemoveEventFunc(GameEvent.EnterAnswerAreaEnd, EvalEnd);
        EventManager.instance.RemoveEventFunc(GameEvent.RaceDestroyCoin, RaceDestroyCoin);
        EventManager.instance.RemoveEventFunc(GameEvent.RaceOtherPlayerEvalSucceed, RaceOtherPlayerEvalSucceed);
        EventManager.instance.RemoveEventFunc(GameEvent.EndGameTimeStart, ObservatePlayer);
        EventManager.instance.RemoveEventFunc(GameEvent.GetIRCEndGameTimeEnd, GetIRCEndGameTimeEnd);
        EventManager.instance.RemoveEventFunc(GameEvent.EndGameTimeEnd,GameStop);
        EventManager.instance.RemoveEventFunc(GameEvent.EndGameStateEnd, ShowAwardPanel);
        EventManager.instance.RemoveEventFunc(GameEvent.RaceIrcOnlineState, RaceIrcOnlineState);
        EventManager.instance.RemoveEventFunc(GameEvent.RaceIrcOnlineStatus, RaceIrcOnlineStatus);
        EventManager.instance.RemoveEventFunc(GameEvent.RaceReconnection, ReConnection);
        EventManager.instance.RemoveEventFunc(GameEvent.IrcClassSwitchNativeToUnity,ClassSwitch);
        EventManager.instance.RemoveEventFunc(GameEvent.GetRankingList,GetRankingList);
    }


    /// <summary>
    /// data[0] must be a ResDownLoadProgressBean; any status other than LoadSuccess is ignored.
    /// Level geometry and speeds are set before InitPlayers is called, and InitPlayersComplete then
    /// leads to joining the sub chat room.
    /// </summary>
    private void DynamicMapFinish(List<object> data)
    {
        ResDownLoadProgressBean progressBean = (ResDownLoadProgressBean)data[0];
        LoadStatus loadStatus = progressBean.LoadStatus;

        if (loadStatus == LoadStatus.LoadSuccess)
        {
            CommonData.WriteIntoTxt("地图加载完成", true);
            SetConfigValue();
            SerializableSpeedJson();
            RaceGameManager._instance.InitPlayers();
        }
    }

    private void InitPlayersComplete(List<object> data)
    {
        SendNativeJoinSubChatRoom();
    }
    /// <summary>
    /// Setting gameStart opens LateUpdate processing and the in-race branch of SetPlayersPos.
    /// </summary>
    private void GameStart(List<object> data)
    {
        CommonData.WriteIntoTxt("gameStart", true);
        RaceGameManager._instance.gameStart = true;
    }

    /// <summary>
    /// A received score is used only within 60 to 100 inclusive. Outside that range nothing is
    /// stored and the success coroutine is not started.
    /// </summary>
    private void EvalEnd(List<object> data)
    {
        CommonData.WriteIntoTxt("答题通过,需要给我最后得分", true);
        if (data != null && data.Count > 0)
        {
            irc_message_evalSucceed ircMsg = (irc_message_evalSucceed) data[0];
            if (ircMsg.score >= 60 && ircMsg.score <= 100)
            {
                RaceGameManager._instance.evalScore = ircMsg.score;
                StartCoroutine(RaceGameManager._instance.PlayerEvalSucceed(ircMsg.score));
            }
        }
        else
        {
            Debug.Log("------to delete test------");
            RaceGameManager._instance.evalScore = 70;
            StartCoroutine(RaceGameManager._instance.PlayerEvalSucceed(70));
        }
    }

    /// <summary>
    /// Coins are found by object name, and GameObject.Find only returns active objects. An already
    /// destroyed or inactive coin is just logged. Messages before gameStart are ignored.
    /// </summary>
    private void RaceDestroyCoin(List<object> data)
    {
        if (RaceGameManager._instance.gameStart)
        {
            irc_message_coin ircMsg = (irc_message_coin) data[0];
            string coinName = ircMsg.coinName;
            GameObject find = GameObject.Find(coinName);
            if (find != null)
            {
                CommonData.WriteIntoTxt("其他人销毁金币：" + ircMsg.coinName, true);
                Destroy(find);
            }
            else
            {
                CommonData.WriteIntoTxt("金币不存在："  + coinName, true);
            }
        }
    }

    /// <summary>
    /// Ignored after gameStop. Another player's result is handed to that player's
    /// RaceOtherPlayerCollider with the level index and score; the local player's own result is
    /// only logged.
    /// </summary>
    private void RaceOtherPlayerEvalSucceed(List<object> data)//如果是别人答题通过的，需要对红鸟进行处理，其他的不需要考虑
    {
        if (RaceGameManager._instance.gameStop)
        {
            CommonData.WriteIntoTxt("游戏结束，不处理答题通过", true);
            return;
        }
        
        irc_message_evalSucceed ircMsg = (irc_message_evalSucceed) data[0];
        if (ircMsg.stuId != RaceGameManager._instance.stuInfo.stuId)//irc消息本人不需要处理，只有本人收到才处理
        {
            PlayerInfo playerInfo = RaceGameManager._instance.otherPlayersDic[ircMsg.stuId];
            int evalIndex = ircMsg.evalIndex;
            float evalScore = ircMsg.score;

            playerInfo.go.GetComponent<RaceOtherPlayerCollider>().PlayerEvalSucceed(evalIndex,evalScore);
            
            CommonData.WriteIntoTxt("收到irc消息：" + ircMsg.stuId+ "玩家答题通过:" + evalIndex + ":" + evalScore, true);
        }
        else
        {
            CommonData.WriteIntoTxt("收到irc消息：本人答题通过", true);
        }
    } 

    /// <summary>
    /// Observation after the end countdown starts waits 6 units of ObservatePlayerDelay, unlike the
    /// reconnect path in LateUpdate, which uses 0.
    /// </summary>
    private void ObservatePlayer(List<object> data)
    {
        RaceConfigManager.ObservatePlayerDelay = 6;
        RaceObservationManager._instance.ObservatePlayer();
    }

    /// <summary>
    /// Only end notices for the local player's group are acted on; the same data is re-raised as
    /// EndGameTimeEnd, which runs GameStop.
    /// </summary>
    void GetIRCEndGameTimeEnd(List<object> data)//开启结束倒计时
    {
        if (((ircmessage_sc_game) data[0]).groupId == PlayerData_BeforeClassGame.Instance.stuInfo.groupId)
        {
            CommonData.WriteIntoTxt("收到小房间 游戏结束 irc", true);
            EventManager.instance.SendEvent(GameEvent.EndGameTimeEnd,data);
        }
    }
    
    /// <summary>
    /// gameStop halts LateUpdate processing and the in-race queueing in SetPlayersPos, then the
    /// observation panel and buttons are hidden and saved robot state is reset.
    /// </summary>
    private void GameStop(List<object> data)
    {
        CommonData.WriteIntoTxt("游戏结束", true);
        RaceGameManager._instance.gameStop = true;
        RaceObservationManager._instance.SetActiveObservatePanel(false);
        RaceGameManager._instance.SetActiveUIButton(false);
        ResetRobotInfos();
    }

    /// <summary>
    /// For each robot key K, writes PlayerPrefs "K_eval" as 0 and "K_pos" as the start position, so
    /// a later ReConnection restores robots to the start line. For example, robot key 7 uses
    /// "7_pos" and "7_eval".
    /// </summary>
    private void ResetRobotInfos()
    {
        CommonData.WriteIntoTxt("重置机器人数据",true);
        foreach (var robotEntry in RaceGameManager._instance.robotPlayersDic)
        {
            int stuId = robotEntry.Value.go.GetComponent<RaceRobotManager>().stuId;
            string posKey = robotEntry.Key.ToString()+"_pos";
            string evalKey = robotEntry.Key.ToString()+"_eval";
            PlayerPrefs.SetInt(evalKey,0);
            Vector3 initPos=new Vector3(0.0f, RaceConfigManager.initPlayerPosY, -20.0f);
            // Stored with Vector3.ToString, the parenthesised comma-separated form that
            // StringToVector3 parses back.
            PlayerPrefs.SetString(posKey, initPos.ToString());
        }
    }


    /// <summary>
    /// Flushes NetCacheManager's cached sends, then requests the ranking. If the response or its
    /// data is null, nothing more happens. Otherwise each row is turned into a RankResult and, once
    /// the list is non-empty, EndGameStateEnd is raised, which leads to ShowAward.
    /// </summary>
    private void GetRankingList(List<object> data)
    {
        MonoSinglton<NetCacheManager>.Instance.SendAllCache();
        GameResultRankNet.getRankingList(sc =>
        {
            if (sc != null && sc.data != null)
            {
                CommonData.WriteIntoTxt("处理getRankList", true);
                for (int i = 0; i < sc.data.list.Count; i++)
                {
                    RankResult rankResult = new RankResult();
                    rankResult.stuId = sc.data.list[i].stuInfo.stuId;
                    // A podium rank is kept only for ranks 1 to 3 with finishType 1; every other
                    // row gets -1. For example, rank 2 with finishType 1 stays 2, while rank 2
                    // with finishType 0 and rank 5 both become -1.
                    if (sc.data.list[i].rank <= 3 && sc.data.list[i].finishType == 1)
                    {
                        hasNo1 = true;
                        rankResult.rank = sc.data.list[i].rank;
                    }
                    else
                    {
                        rankResult.rank = -1;
                    }
                    rankResults.Add(rankResult);
                }

                currentList = sc.data.list;
                // An empty list means the server has not finished; the request is repeated at once
                // with the same data, and no rows were added on this pass.
                if (currentList.Count <= 0) //没处理完成前，list为null，reload
                {
                    CommonData.WriteIntoTxt("排行榜接口list为null，重试", true);
                    GetRankingList(data);
                    return;
                }
                EventManager.instance.SendEvent(GameEvent.EndGameStateEnd, null);
            }
        });
    }

    private void ShowAwardPanel(List<object> data)
    {
        StartCoroutine(ShowAward());
    }

    /// <summary>
    /// Marks the podium phase. When a podium exists, the prefab loads asynchronously and its
    /// callback does the layout and seating, while this coroutine plays the award sound for 8
    /// realtime seconds. StageRankEnd is raised after those 8 seconds, or straight away when there
    /// is no podium.
    /// </summary>
    IEnumerator ShowAward()
    {
        RaceGameManager._instance.isPodium = true;

        if (hasNo1)
        {
            GameConfig.package.LoadAssetAsync<GameObject>("RaceResultAward").Completed +=
                handle =>
                {
                    // The camera is moved to the origin at z -100 so the podium, placed at local z
                    // -10 under playerParent, is in view.
                    Camera.main.transform.position = new Vector3(0, 0, -100f);
                    resultAward = Instantiate((GameObject)handle.AssetObject, RaceGameManager._instance.playerParent);
                    resultAward.transform.localPosition = new Vector3(0, 0, -10);
                    resultAwardPos = resultAward.transform.Find("Pos").gameObject;
                    
                    // At an aspect of 1.6777778 or more the podium keeps unit scale. Below that,
                    // its own scale is multiplied by height/1080; for example, a height of 720
                    // with scale 1 gives 0.667.
                    float ret = (float)Screen.width / Screen.height;
                    CommonData.WriteIntoTxt(" resultAward.transform.localScale.x:" + resultAward.transform.localScale.x+ "Screen.width"+ Screen.width+ "Screen.height"+ Screen.height, true);
                    if ((float)Screen.width / Screen.height >= 1.6777778f)
                    {
                        resultAward.transform.localScale = Vector3.one;
                    }
                    else
                    {
                        float ss = resultAward.transform.localScale.x * Screen.height / 1080;
                        resultAward.transform.localScale =
                            new Vector3(ss, ss, ss);
                    }
                    // Landscape screens shrink the Pos child to 0.75 below an aspect of 1.77, to
                    // 0.85 from 1.77 up to below 1.78, and leave it unchanged from 1.78. Portrait
                    // screens use reciprocal formulas. At 1080x1920, ds is 1080/(1920*16/9), about
                    // 0.316. Below a height of 1080, for example at 600x1000, ds is 1000*16/9/600,
                    // about 2.96.
                    if (Screen.width >= Screen.height)
                    {
                        if (ret < 1.77)
                        {
                            resultAwardPos.transform.localScale = new Vector3(0.75f,0.75f,0.75f);
                        }
                        else if (ret < 1.78)
                        {
                            resultAwardPos.transform.localScale = new Vector3(0.85f,0.85f,0.85f);
                        }
                    }
                    else if (Screen.height >= 1080)
                    {
                        float width = Screen.height * (16f / 9f);//解释为需要一个多大的宽度
                        float ds = Screen.width / width;
                        resultAwardPos.transform.localScale = new Vector3(ds, ds, ds);
                        CommonData.WriteIntoTxt("r:" + ds, true);
                    }
                    else
                    {
                        float ds = Screen.height * (16f / 9f) / Screen.width;
                        resultAwardPos.transform.localScale = new Vector3(ds, ds, ds);
                        CommonData.WriteIntoTxt("r:" + ds, true);
                    }

                    // Runs inside the callback so resultAwardPos exists before anyone is
                    // reparented under it.
                    GetRanking(rankResults);
                };
            RaceAudioManager.Instance.RacePlayAudio("award", false);
            yield return new WaitForSecondsRealtime(8.0f);
            RaceAudioManager.Instance.StopAudio("award");
            LogManager.Instance.LogRaceSnoEvent("102.1", "receive", "", "", "", "", 0, 0);
        }
        else
        {
            CommonData.WriteIntoTxt("没有第一名",true);
        }
        EventManager.instance.SendEvent(GameEvent.StageRankEnd, new List<object> { currentList });
    }

    /// <summary>
    /// Seats each ranking row under the podium's Pos child. Podium ranks go to the child named "1",
    /// "2" or "3". Rows with -1 take the next numbered child from "4" upward in list order, so [A
    /// rank 1, B -1, C -1] puts A at "1", B at "4" and C at "5". Any exception, such as a missing
    /// child or an unknown id, is logged and stops seating the remaining rows.
    /// </summary>
    private void GetRanking(List<RankResult> result)
    {
        for (int i = 0; i < result.Count; i++)
        {
            CommonData.WriteIntoTxt("颁奖台遍历：" + result[i].stuId + ":" + result[i].rank, true);
        }

        int no4Num = 4;//没获奖的第n名
        try
        {
            for (int i = 0; i < result.Count; i++)
            {
                CommonData.WriteIntoTxt(i + "," + result[i].stuId, true);
                if (result[i].stuId == RaceGameManager._instance.stuInfo.stuId)
                {
                    // The local player is frozen, loses its collider, boat and polygo children,
                    // and is reparented so the slot's local position applies.
                    RaceGameManager._instance.SetFreeze(true);
                    RaceGameManager._instance.player.GetComponent<CapsuleCollider2D>().enabled = false;
                    RaceGameManager._instance.player.transform.Find("boat").gameObject.SetActive(false);
                    RaceGameManager._instance.player.transform.Find("polygo").gameObject.SetActive(false);
                    RaceGameManager._instance.player.parent = resultAwardPos.transform;
                    SkeletonAnimation skeletonAnimation =
                        RaceGameManager._instance.player.transform.Find("pet/animation")
                            .GetComponent<SkeletonAnimation>();
                    if (result[i].rank != -1)
                    {
                        Transform check = resultAwardPos.transform.Find(result[i].rank.ToString());
                        RaceGameManager._instance.player.localPosition = check.localPosition;
                        RaceGameManager._instance.player.localScale = check.localScale;

                        RectTransform titleTransform = RaceGameManager._instance.player.Find("title")
                            .GetComponent<RectTransform>();
                        // Title scale grows with rank: 0.5 for first, 0.7 for second, 0.9 for
                        // third. Its x is then set to minus half its scaled width, so the title is
                        // centred on the player.
                        float titlemScale = 0.5f + (result[i].rank - 1) * 0.2f;
                        titleTransform.localScale = new Vector3(titlemScale, titlemScale, titlemScale);
                        titleTransform.localPosition = new Vector3(-titleTransform.sizeDelta.x / 2 * titlemScale,
                            titleTransform.localPosition.y,
                            titleTransform.localPosition.z);

                        if (skeletonAnimation)
                        {
                            skeletonAnimation.state.SetAnimation(0, "dianji2", true);
                            CommonData.WriteIntoTxt(
                                RaceGameManager._instance.player.name + " 排行版动画：" +
                                skeletonAnimation.state.GetCurrent(0).Animation.Name,true);
                        }
                    }
                    else
                    {
                        Transform check = resultAwardPos.transform.Find(no4Num.ToString());
                        RaceGameManager._instance.player.localPosition = check.localPosition;
                        RaceGameManager._instance.player.localScale = check.localScale;
                        // A slot with negative x scale would mirror the whole player. The root's x
                        // scale is made positive again and only the pet child is mirrored instead.
                        if (check.localScale.x < 0)
                        {
                            RaceGameManager._instance.player.localScale =
                                new Vector3(-RaceGameManager._instance.player.localScale.x,
                                    RaceGameManager._instance.player.localScale.y,
                                    RaceGameManager._instance.player.localScale.z);
                            Transform petTransform = RaceGameManager._instance.player.transform.Find("pet");
                            petTransform.localScale = new Vector3(-petTransform.localScale.x, petTransform.localScale.y, petTransform.localScale.z);
                        }

                        if (skeletonAnimation)
                        {
                            skeletonAnimation.state.SetAnimation(0, "idle", true);
                            CommonData.WriteIntoTxt(
                                RaceGameManager._instance.player.name + " 排行版动画：" +
                                skeletonAnimation.state.GetCurrent(0).Animation.Name,true);
                        }

                        no4Num++;
                    }
                }
                else
                {
                    // Remote players are pinned in place: their rigidbody position and rotation
                    // are frozen and the collider disabled before reparenting, so physics cannot
                    // move them off the slot.
                    Transform notMy = RaceGameManager._instance.otherPlayersDic[result[i].stuId].go.transform;
                    Rigidbody2D rigidbody2D = notMy.GetComponent<Rigidbody2D>();
                    rigidbody2D.constraints = RigidbodyConstraints2D.FreezePositionX|RigidbodyConstraints2D.FreezePositionY;
                    rigidbody2D.freezeRotation = true;
                    notMy.GetComponent<CapsuleCollider2D>().enabled = false;
                    notMy.parent = resultAwardPos.transform;
                    notMy.Find("boat").gameObject.SetActive(false);
                    SkeletonAnimation skeletonAnimation = notMy.Find("pet/animation")
                        .GetComponent<SkeletonAnimation>();
                    if (result[i].rank != -1)
                    {
                        Transform check = resultAwardPos.transform.Find(result[i].rank.ToString());
                        notMy.localPosition = check.localPosition;
                        notMy.localScale = check.localScale;

                        RectTransform titleTransform = notMy.Find("title")
                            .GetComponent<RectTransform>();
                        float titlemScale = 0.5f + (result[i].rank - 1) * 0.2f;
                        
                        titleTransform.localScale = new Vector3(titlemScale, titlemScale, titlemScale);
                        titleTransform.localPosition = new Vector3(-titleTransform.sizeDelta.x / 2 * titlemScale,
                            titleTransform.localPosition.y,
                            titleTransform.localPosition.z);

                        if (skeletonAnimation)
                        {
                            skeletonAnimation.state.SetAnimation(0, "dianji2", true);
                        }
                    }
                    else
                    {
                        Transform check = resultAwardPos.transform.Find(no4Num.ToString());
                        notMy.localPosition = check.localPosition;
                        notMy.localScale = check.localScale;
                        if (check.localScale.x < 0)
                        {
                            notMy.localScale =
                                new Vector3(-check.localScale.x,
                                    check.localScale.y,
                                    check.localScale.z);
                            Transform petTransform = notMy.transform.Find("pet");
                            petTransform.localScale = new Vector3(-petTransform.localScale.x, petTransform.localScale.y, petTransform.localScale.z);
                        }

                        if (skeletonAnimation)
                        {
                            skeletonAnimation.state.SetAnimation(0, "idle", true);
                        }

                        no4Num++;
                    }
                }
            }
        }
        catch (Exception e)
        {
            CommonData.WriteIntoTxt("颁奖台异常：" + e.Message,true);
        }
    }
    
    /// <summary>
    /// Only queues the payload; OperatorStateQueue later re-raises it as RaceIrcOnlineStatus at the
    /// 0.8 second pace.
    /// </summary>
    private void RaceIrcOnlineState(List<object> data)
    {
        IrcStatusQueue.Enqueue(data[0]);
    }
    /// <summary>
    /// Handles each listed id that belongs to the local team, skipping others. Offline ids start
    /// HideOfflinePlayer. The local player coming online triggers a report poll and, if it was
    /// marked offline, is unfrozen and the network error panel removed. A remote player coming
    /// online gets its collider back, which also ends the blinking loop in HideOfflinePlayer.
    /// </summary>
    private void RaceIrcOnlineStatus(List<object> data)
    {
        Protocol.irc_online_status ircMsg = (Protocol.irc_online_status)data[0];
        if (ircMsg == null)
        {
            CommonData.WriteIntoTxt("RaceIrcOnlineStatus 在线状态更新异常：ircMsg为空",true);
            return;
        }
        if (ircMsg.stuIds == null || ircMsg.stuIds.Count==0)
        {
            CommonData.WriteIntoTxt("RaceIrcOnlineStatus 在线状态更新异常：stuids为空",true);
            return;
        }
        List<Protocol.StuInfo> stus =PlayerData_BeforeClassGame.Instance.teamStuInfos();
        foreach (var stuId in ircMsg.stuIds)
        {
            bool isTeam = false; 
            foreach (var stu in stus)
            {
                if (stu.stuId == stuId)
                {
                    isTeam = true;
                    break;
                }
            }
            if (!isTeam)
            {
                CommonData.WriteIntoTxt("RaceIrcOnlineStatus 在线状态更新异常：非本组用户："+stuId, true);
                continue;
            }
            if (!ircMsg.online)
            {
      		    CommonData.WriteIntoTxt("RaceIrcOnlineStatus 处理掉线---",true);
                StartCoroutine(HideOfflinePlayer(stuId));
            }
            else
            {
      		    CommonData.WriteIntoTxt("RaceIrcOnlineStatus 处理上线---",true);
                if (RaceGameManager._instance.stuInfo != null && stuId == RaceGameManager._instance.stuInfo.stuId)//irc消息本人不需要处理，只有本人收到才处理
                {
        		    StartCoroutine(GetReport());
                    if (RaceGameManager._instance.PlayerOffline)
                    {
                        CommonData.WriteIntoTxt("RaceIrcOnlineStatus 本人上线,gameStart:"+RaceGameManager._instance.gameStart+",gameStop:"+RaceGameManager._instance.gameStop, true);

                        if (RaceGameManager._instance.playerRigidbody2D)
                        {
                            // Setting constraints to FreezeRotation alone replaces any position
                            // freeze, so the boat can move again.
                            RaceGameManager._instance.playerRigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
                        }
                        // The panel is created asynchronously in HideOfflinePlayer; any exception
                        // from removing it is logged, and the remaining reconnect steps still run.
                        try
                        {
                            Destroy(netErrorPanel);
                            CommonData.WriteIntoTxt("RaceIrcOnlineStatus 销毁弹窗", true);
                        }
                        catch (Exception e)
                        {
                            CommonData.WriteIntoTxt("RaceIrcOnlineStatus 销毁弹窗异常："+e.Message, true);
                        }
                        RaceGameManager._instance.PlayerOffline = false;
                    }
                    else
                    {
                        CommonData.WriteIntoTxt("RaceIrcOnlineStatus 本人上线，不做重复处理", true);
                    }
                }
                else
                {
                    CommonData.WriteIntoTxt("RaceIrcOnlineStatus 其他玩家重连:" + stuId, true);
                    //开始同步位置信息
                    if ( RaceGameManager._instance.otherPlayersDic.Count > 0)
                    {
                        PlayerInfo player = RaceGameManager._instance.otherPlayersDic[stuId];
                        if (player != null)
                        {
                            player.go.GetComponent<CapsuleCollider2D>().enabled = true;
                            player.go.GetComponent<RaceOtherPlayerCollider>().isOffline = false;
                            CommonData.HideAllChildren(player.go.transform, true);
                        }
                        else
                        {
                            CommonData.WriteIntoTxt("RaceIrcOnlineStatus:"+stuId+"玩家上线，未找到玩家", true);
                        }
                    }
                    else
                    {
                        CommonData.WriteIntoTxt("RaceIrcOnlineStatus:" + stuId + "otherPlayersDic 为空", true);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Only one call runs at a time because of CallGetReport. It waits 2 realtime seconds and gives
    /// up if the game has stopped, then asks for the report. A gameStatus of 2 ends the game
    /// through EndGameTimeEnd. Otherwise, a countdown stamp restarts the end countdown locally.
    /// </summary>
    IEnumerator GetReport()
    {
        if (!CallGetReport)
        {
            CallGetReport = true;
            CommonData.WriteIntoTxt("延迟2秒调用report接口", true);
            yield return new WaitForSecondsRealtime(2);
            if (RaceGameManager._instance.gameStop)
            {
                yield break;
            }
            MainPetNet.MainPetReport_cs(sc =>
            {
                if (sc != null && sc.data != null && sc.data.stuInfo.gameStatus == 2)
                {
                    CommonData.WriteIntoTxt("GetReport 游戏结束", true);
                    EventManager.instance.SendEvent(GameEvent.EndGameTimeEnd, null);
                }
                else if (sc != null && sc.data != null && sc.data.curCutDownTimeStamp!=0)
                {
                    int currentTimestamp = (int) (System.DateTime.UtcNow -
                                                  new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc))
                        .TotalSeconds;
                    // The countdown is treated as 60 seconds from the server stamp. A stamp of
                    // 1000 read at 1025 leaves 35 seconds; read at 1065 it gives -5, and no event
                    // is raised.
                    RaceConfigManager.countEnddownTime = 60 - (currentTimestamp - sc.data.curCutDownTimeStamp);
                    CommonData.WriteIntoTxt("GetReport 展示倒计时:" + RaceConfigManager.countEnddownTime, true);
                    if (RaceConfigManager.countEnddownTime > 0)
                    {
                        RaceConfigManager.ObservatePlayerDelay = 0;
                        EventManager.instance.SendEvent(GameEvent.EndGameTimeStart, null);
                    }
                }
                else
                {
                    CommonData.WriteIntoTxt("GetReport 游戏没结束，且没开始倒计时", true);
                }
            });
        }
    }
    
    /// <summary>
    /// Set in HideOfflinePlayer's load callback and removed in RaceIrcOnlineStatus when the local
    /// player is back online.
    /// </summary>
    GameObject netErrorPanel;
    /// <summary>
    /// For the local player, the first offline notice loads the error panel under canvas_mask,
    /// marks PlayerOffline and freezes the player; repeat notices are only logged. For a remote
    /// player, its collider is disabled and isOffline set. Its children then blink every 0.4
    /// seconds of scaled time until an online handler re-enables the collider or the game stops,
    /// after which they are shown with true, the value the online handlers also pass.
    /// </summary>
    IEnumerator HideOfflinePlayer(int stuid)
    {
        if (stuid == RaceGameManager._instance.stuInfo.stuId)//irc消息本人不需要处理，只有本人收到才处理
        {
            if (!RaceGameManager._instance.PlayerOffline)
            {
                GameConfig.package.LoadAssetAsync<GameObject>("RaceNetErrorPanel").Completed +=
                    handle =>
                    {
                        netErrorPanel = Instantiate((GameObject)handle.AssetObject,
                            RaceGameManager._instance.canvas_mask.transform);
                        CommonData.WriteIntoTxt("RaceIrcOnlineStatus 本人掉线----------提示重连提示框--------", true);
                    };
                RaceGameManager._instance.PlayerOffline = true;
                RaceGameManager._instance.SetFreeze(true);
            }
            else
            {
                CommonData.WriteIntoTxt("RaceIrcOnlineStatus 本人再次收到掉线信息", true);
            }
        }
        else 
        {
            CommonData.WriteIntoTxt("RaceIrcOnlineStatus:" + stuid + "玩家掉线", true);
            PlayerInfo offlinePlayer = RaceGameManager._instance.otherPlayersDic[stuid];
            if (offlinePlayer != null)
            {
                CapsuleCollider2D collider = offlinePlayer.go.GetComponent<CapsuleCollider2D>();
                offlinePlayer.go.GetComponent<RaceOtherPlayerCollider>().isOffline = true;
                collider.enabled = false;

                float timer = 0;
                bool isShow = false;
                while (!collider.enabled && !RaceGameManager._instance.gameStop)
                {
                    timer += Time.deltaTime;
                    if (timer >= 0.4)
                    {
                        timer = 0;
                        isShow = !isShow;
                        CommonData.HideAllChildren(offlinePlayer.go.transform, isShow);
                    }

                    yield return null;
                }

                CommonData.HideAllChildren(offlinePlayer.go.transform, true);
            }
            else
            {
                CommonData.WriteIntoTxt("RaceIrcOnlineStatus:"+stuid+"玩家掉线，未找到玩家", true);
            }
        }
    }

    /// <summary>
    /// Handles reconnect notices for the local team only; ids reported offline are just logged. The
    /// local player's return polls the report, arms Reconnection_self so LateUpdate restores
    /// position from the next own sync message, and releases position constraints. If the race has
    /// not started or stopped yet, it starts it and restores robots from PlayerPrefs. A returning
    /// remote player gets its collider and visibility back.
    /// </summary>
    void ReConnection(List<object> data)
    {
        Protocol.irc_online_status ircMsg = (Protocol.irc_online_status)data[0];
        if (ircMsg == null)
        {
            CommonData.WriteIntoTxt("ReConnection 重连异常：ircMsg为空",true);
            return;
        }
        CommonData.WriteIntoTxt("ReConnection:" + ircMsg.SaveToString(), true);

        if (ircMsg == null)
        {
            CommonData.WriteIntoTxt("ReConnection 重连异常：ircMsg为空",true);
            return;
        }
        if (ircMsg.stuIds == null || ircMsg.stuIds.Count==0)
        {
            CommonData.WriteIntoTxt("ReConnection 重连异常：stuids为空",true);
            return;
        }

        foreach (var stuId in ircMsg.stuIds)
        {
            bool isTeam = false; 
            foreach (var stu in PlayerData_BeforeClassGame.Instance.teamStuInfos())
            {
                if (stu.stuId == stuId)
                {
                    isTeam = true;
                    break;
                }
            }

            if (!isTeam)
            {
                CommonData.WriteIntoTxt("ReConnection 重连异常：不做处理非本组用户："+stuId, true);
                continue;
            }
            
            if (ircMsg.online)
            {
                if (stuId == RaceGameManager._instance.stuInfo.stuId) //irc消息本人不需要处理，只有本人收到才处理
                {
                    CommonData.WriteIntoTxt("ReConnection 本人重连，游戏开始,gameStart:"+RaceGameManager._instance.gameStart, true);
                    StartCoroutine(GetReport());
                    Reconnection_self = true;
                    //退出游戏后重新进入，角色的朝向，位置都需要重置 
                    if (RaceGameManager._instance.playerRigidbody2D)
                    {
                        RaceGameManager._instance.playerRigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
                    }

                    if (!RaceGameManager._instance.gameStop && !RaceGameManager._instance.gameStart)
                    {
                        RaceGameManager._instance.gameStart = true;
                        CommonData.WriteIntoTxt("ReConnection gameStart", true);
                        //退出并重新进入时，需要同步机器人位置
                        foreach (KeyValuePair<int, PlayerInfo> robotEntry in RaceGameManager._instance
                                     .robotPlayersDic)
                        {
                            string posKey = robotEntry.Key.ToString()+"_pos";
                            string evalKey = robotEntry.Key.ToString()+"_eval";
                            Vector3 initPos=new Vector3(0.0f, RaceConfigManager.initPlayerPosY, -20.0f);
                            // A robot with no saved entry falls back to the start position string,
                            // so it begins at initPlayerPosY.
                            string value = PlayerPrefs.GetString(posKey,initPos.ToString());
                            int evalresult = PlayerPrefs.GetInt(evalKey,0);

                            Vector3 result=StringToVector3(value);
                            result.z = -20;
                            CommonData.WriteIntoTxt("ReConnection 设置机器人" + robotEntry.Key + "位置：" + value + ",completeEvalCount:" + evalresult, true);
                            robotEntry.Value.go.GetComponent<RaceRobotManager>().completeEvalCount = evalresult;
                            // Same clamp as for players: with completeEvalCount 1 and evalEndPos
                            // [10, 40], a saved y of 6 becomes 10. Robots are placed by world
                            // position, not local position.
                            if( evalresult>=1&&  evalresult <= RaceConfigManager.evalEndPos.Length)
                            {
                                if(result.y<RaceConfigManager.evalEndPos[evalresult-1])
                                {
                                    CommonData.WriteIntoTxt("ReConnection 机器人位置越过答题区，防止重答", true);
                                    robotEntry.Value.go.transform.position=new Vector3(result.x,RaceConfigManager.evalEndPos[evalresult-1],result.z);
                                }
                                else
                                {
                                    robotEntry.Value.go.transform.position=result;
                                } 
                            }
                            else
                            {
                                robotEntry.Value.go.transform.position=result;
                            }
                            
                        }
                    }
                }
                else
                {
                    CommonData.WriteIntoTxt("ReConnection 其他玩家重连:" + stuId, true);
                    //开始同步位置信息
                    PlayerInfo player = RaceGameManager._instance.otherPlayersDic[stuId];
                    if (player != null)
                    {
                        player.go.GetComponent<CapsuleCollider2D>().enabled = true;
                        player.go.GetComponent<RaceOtherPlayerCollider>().isOffline = false;
                        CommonData.HideAllChildren(player.go.transform, true);
                    }
                }
            }
            else
            {
                CommonData.WriteIntoTxt("ReConnection ircMsg.online=false", true);
            }
        }
    }

    /// <summary>
    /// Stops the race like GameStop but does not reset the saved robot state; the observation
    /// manager may already be gone, hence the null check.
    /// </summary>
    void ClassSwitch(List<object> data)
    {
        CommonData.WriteIntoTxt("切流，游戏结束,关闭UI",true);
        RaceGameManager._instance.gameStop = true;
        if (RaceObservationManager._instance != null)
        {
            RaceObservationManager._instance.SetActiveObservatePanel(false);
        }
        RaceGameManager._instance.SetActiveUIButton(false);
    }

    /// <summary>
    /// Parses the parenthesised form written by Vector3.ToString: "(1.5, 2.0, -20.0)" loses its
    /// parentheses, splits on commas, and each part is read with float.Parse. An empty string gives
    /// Vector3.zero. Fewer than three parts throws IndexOutOfRangeException, and a part that is not
    /// a number throws FormatException.
    /// </summary>
    Vector3 StringToVector3(string sVector)
    {
        if (sVector == "")
        {
            return Vector3.zero;
        }

        // Remove the parentheses
        if (sVector.StartsWith("(") && sVector.EndsWith(")"))
        {
            sVector = sVector.Substring(1, sVector.Length - 2);
        }

        // split the items
        string[] sArray = sVector.Split(',');

        // store as a Vector3
        Vector3 result = new Vector3(
            float.Parse(sArray[0]),
            float.Parse(sArray[1]),
            float.Parse(sArray[2]));

        return result;
    }



    /// <summary>
    /// Refreshes each entry's pos from its current local position and fills a missing avatar from
    /// its sprite renderer. The method then returns RaceGameManager's own list object, so changes
    /// the caller makes to the list affect the game manager's data.
    /// </summary>
    public List<PlayerInfo> GetPlayersInfo()
    {
        //获取最新的坐标
        for (int i = 0; i < RaceGameManager._instance.allPlayerInfoList.Count; i++)
        {
            RaceGameManager._instance.allPlayerInfoList[i].pos = RaceGameManager._instance.allPlayerInfoList[i].go.transform.localPosition;
            if (RaceGameManager._instance.allPlayerInfoList[i].avatar==null)
            {
                RaceGameManager._instance.allPlayerInfoList[i].avatar = RaceGameManager._instance.allPlayerInfoList[i].spriteRenderer.sprite;
            }
        }

        foreach (PlayerInfo playerInfo in RaceGameManager._instance.allPlayerInfoList)
        {
            CommonData.WriteIntoTxt(playerInfo.nickName + ":" + playerInfo.pos + "," + playerInfo.isReached, true);
        }

        return RaceGameManager._instance.allPlayerInfoList;
    }

    /// <summary>
    /// Reads the speed rules and pet speed rules from PlayerData_RaceThrough. The pet rule text is
    /// wrapped as the value of a "petRule" field so it parses into a PetRule object. When gameRules
    /// is missing, every speed and bonus setting keeps its previous static value. LevelSpeed is
    /// rebuilt on every call.
    /// </summary>
    void SerializableSpeedJson()
    {
        string speedJson = PlayerData_RaceThrough.Instance.speedRule;
        string petSpeedJson =
            "{\"petRule\":"+PlayerData_RaceThrough.Instance.petSpeedRule+"}";
        
        GameConfigVilocity gameConfigVilocity = GameConfigVilocity.CreateFromJSON(speedJson);
        if (gameConfigVilocity.gameRules != null)
        {
            float baserSpeed = gameConfigVilocity.gameRules.baseSpeed;
            float bothPaddle = gameConfigVilocity.gameRules.controlSpeeds.bothPaddle;
            float leftPaddle = gameConfigVilocity.gameRules.controlSpeeds.leftPaddle;
            float reducedSpeed = gameConfigVilocity.gameRules.collisionPenalties.playerCollision.reducedSpeed;
            float maxLeftPaddle = gameConfigVilocity.gameRules.controlSpeeds.maxLeftPaddle;

            // Argument order matters: bothPaddle becomes the forward boost speed, leftPaddle the
            // sideways speed, and maxLeftPaddle the sideways maximum.
            GetSpeedValue(baserSpeed,
                bothPaddle,
                leftPaddle,
                reducedSpeed,
                maxLeftPaddle);
            RaceConfigManager.dizzinessDuration = gameConfigVilocity.gameRules.collisionPenalties.edgeCollision
                .dizzinessDuration;
            List<ScoreBonusRange> scoreBonusRanges = gameConfigVilocity.gameRules.scoreBonus.scoreBonusRange;
            // Only bonus ranges whose minScore is exactly 70, 80 or 90 are read, and durations
            // only for exactly 60 or 80; other thresholds are ignored.
            for (int i = 0; i < scoreBonusRanges.Count; i++)
            {
                if (scoreBonusRanges[i].minScore == 70)
                {
                    RaceConfigManager.addVelocityByScore70 = scoreBonusRanges[i].speed;
                }
                else if (scoreBonusRanges[i].minScore == 80)
                {
                    RaceConfigManager.addVelocityByScore80 = scoreBonusRanges[i].speed;
                }
                else if (scoreBonusRanges[i].minScore == 90)
                {
                    RaceConfigManager.addVelocityByScore90 = scoreBonusRanges[i].speed;
                }
            }
            
            CommonData.WriteIntoTxt("70分加速："+RaceConfigManager.addVelocityByScore70, true);
            
            List<BoostDurationByScoreItem> boostDurationByScore= gameConfigVilocity.gameRules.scoreBonus.boostDurationByScore;
            for (int i = 0; i < boostDurationByScore.Count; i++)
            {
                if (boostDurationByScore[i].minScore == 60)
                {
                    RaceConfigManager.boostDurationByScore60 = boostDurationByScore[i].duration;
                }
                else if (boostDurationByScore[i].minScore == 80)
                {
                    RaceConfigManager.boostDurationByScore80 = boostDurationByScore[i].duration;
                }
            }

        }
        
        PetRule petRule = PetRule.CreateFromJSON(petSpeedJson);
        RaceConfigManager.LevelSpeed = new Dictionary<int, int>();
        for (int i = 0; i < petRule.petRule.Count; i++)
        {
            int key=petRule.petRule[i].PetLevel;
            int value=petRule.petRule[i].speed;
            // Dictionary.Add throws if two pet rules share a PetLevel.
            RaceConfigManager.LevelSpeed.Add(key,value);
        }
    }

    /// <summary>
    /// Converts each configured value to a per-step speed: value divided by
    /// Application.targetFrameRate, then by 0.02, then by 100. With a target of 60 fps, 300 becomes
    /// 300/60 = 5, then 250, then 2.5. The results are stored in RaceConfigManager and copied onto
    /// RaceGameManager, and the player starts moving straight up at the normal speed.
    /// </summary>
    void GetSpeedValue(float upSpeed_NormalPX, float upSpeed_AccPX, float leftSpeed_NormalPX, float UPSpeed_Reduced,
        float upSpeed_AccPxMax)
    {
        RaceConfigManager.UpSpeed_Normal = upSpeed_NormalPX / Application.targetFrameRate /
                                           0.02f
                                           / 100f;
        RaceConfigManager.UpSpeed_Acc = upSpeed_AccPX / Application.targetFrameRate /
                                        0.02f
                                        / 100f;
        RaceConfigManager.LeftSpeed_Normal = leftSpeed_NormalPX / Application.targetFrameRate /
                                             0.02f
                                             / 100f;
        RaceConfigManager.UPSpeed_Reduced = UPSpeed_Reduced / Application.targetFrameRate /
                                            0.02f
                                            / 100f;
        RaceConfigManager.LeftSpeed_AccMax = upSpeed_AccPxMax / Application.targetFrameRate /
                                             0.02f
                                             / 100f;

        RaceGameManager._instance.UpSpeed_Normal = RaceConfigManager.UpSpeed_Normal;
        RaceGameManager._instance.UpSpeed_Acc = RaceConfigManager.UpSpeed_Acc;
        RaceGameManager._instance.LeftSpeed_Normal = RaceConfigManager.LeftSpeed_Normal;
        RaceGameManager._instance.UPSpeed_Reduced = RaceConfigManager.UPSpeed_Reduced;
        RaceGameManager._instance.LeftSpeed_AccMax = RaceConfigManager.LeftSpeed_AccMax;

        CommonData.WriteIntoTxt("默认向前：" + RaceGameManager._instance.UpSpeed_Normal+" "+upSpeed_NormalPX	, true);
        CommonData.WriteIntoTxt("向前加速" + RaceGameManager._instance.UpSpeed_Acc+" "+upSpeed_AccPX, true);
        CommonData.WriteIntoTxt("左右速度：" + RaceGameManager._instance.LeftSpeed_Normal+" "+leftSpeed_NormalPX, true);
        CommonData.WriteIntoTxt("减速：" +RaceGameManager._instance.UPSpeed_Reduced+" "+UPSpeed_Reduced, true);
        CommonData.WriteIntoTxt("左右速度最大值：" + RaceGameManager._instance.LeftSpeed_AccMax+" "+upSpeed_AccPxMax, true);
        RaceGameManager._instance.velocity = Vector3.up * RaceConfigManager.UpSpeed_Normal;
        RaceGameManager._instance.targetVelocity = Vector3.up * RaceConfigManager.UpSpeed_Normal;
    }

    /// <summary>
    /// Reads level geometry from tagged scene objects into RaceConfigManager, so it must run after
    /// the map is loaded. The "level_end" and "start" tags give the end and start lines, and
    /// players start 3 units below the start. GameOverPos follows the "airwall" object only when
    /// one exists. Answer areas come from "level_barrier" objects, and camera follow limits depend
    /// on screen aspect.
    /// </summary>
    public void SetConfigValue()
    {
        CommonData.WriteIntoTxt("--------Screen.width:" + Screen.width+ ",Screen.Height:" + Screen.height + "ret:" +  ((float)Screen.width / Screen.height)  + ",16:9 =" +  ((float)16 / 9), true);
        //item_collider 终点
        RaceConfigManager.endPointerPos = GameObject.FindGameObjectWithTag("level_end").transform.position.y;
        CommonData.WriteIntoTxt("---------endPointerPos:" + RaceConfigManager.endPointerPos, true);

        GameObject AirWAll = GameObject.FindGameObjectWithTag("airwall");
        if (AirWAll != null)
        {
            RaceConfigManager.airWallPos = AirWAll.transform.position.y;
            RaceConfigManager.GameOverPos = RaceConfigManager.airWallPos;
        }
        
        CommonData.WriteIntoTxt("-----airWall:" + (AirWAll != null ? AirWAll.transform.position.y.ToString() : "null"), true);
        RaceConfigManager.startPointerPos = GameObject.FindGameObjectWithTag("start").transform.position.y;
        RaceConfigManager.initPlayerPosY = RaceConfigManager.startPointerPos - 3;

        CommonData.WriteIntoTxt("------startPointerPos:" + RaceConfigManager.startPointerPos + ",initPlayerPosY:" + RaceConfigManager.initPlayerPosY, true);

        GameObject go = GameObject.FindGameObjectWithTag("level_barrier");
        // Barrier height in units is the first barrier sprite's pixel height divided by 100, or 5
        // when no barrier is tagged.
        float hei_barrier = 5f;
        if (go != null)
        {
            hei_barrier = go.transform.GetComponent<SpriteRenderer>().sprite.rect.height / 100f;
        }
        GameObject[] barriers = GameObject.FindGameObjectsWithTag("level_barrier");
        RaceConfigManager.readyToEvalPos = new float[barriers.Length];
        RaceConfigManager.evalEndPos = new float[barriers.Length];
        // Each barrier gives an approach point half its height plus 5 below its centre, and an end
        // point half its height plus 2 above. A barrier at y 50 with a 400-pixel sprite, 4 units
        // high, gives 43 and 54.
        for (int i = 0; i < barriers.Length; i++)
        {
            RaceConfigManager.readyToEvalPos[i] = barriers[i].transform.position.y -
                                                                        hei_barrier / 2 -
                                                                        5;
            RaceConfigManager.evalEndPos[i] = barriers[i].transform.position.y +
                                              hei_barrier / 2 +2;
        }
        // The two arrays are sorted separately. Every barrier uses the same offsets, so index i
        // still refers to the same barrier in both.
        RaceConfigManager.readyToEvalPos.Sort();
        RaceConfigManager.evalEndPos.Sort();
        for (int i = 0; i < barriers.Length; i++)
        {
            CommonData.WriteIntoTxt("-------获取即将进入答题区域位置：" + RaceConfigManager.readyToEvalPos[i], true);
            CommonData.WriteIntoTxt("-------答题区域结束位置：" + RaceConfigManager.evalEndPos[i], true);
        }
        // At an aspect below 1.6777778 the camera limits are shifted so the top of the screen
        // lines up with the end line. sub is half the gap between the real height and a 16:9
        // height, in units: at 1200x1000, the 16:9 height is 675, so sub is 5 - 3.375 = 1.625.
        if ((float)Screen.width / Screen.height >= 1.6777778f)
        {
            CommonData.WriteIntoTxt("------------屏幕比例大于16:9", true);
            RaceConfigManager.CameraFollowStartPos = RaceConfigManager.startPointerPos;
            RaceConfigManager.CameraFollowOffPos = RaceConfigManager.endPointerPos; 
        }
        else
        {
            //屏幕高度小于长度时，需要保持屏幕顶端和终点对齐
            CommonData.WriteIntoTxt("------------屏幕比例小于16:9", true);
            float height = (float)Screen.width / 16 * 9;
            CommonData.WriteIntoTxt("------------height:" + height, true);
            float sub = Screen.height / 2f / 100f - height / 2 / 100f;
            RaceConfigManager.CameraFollowStartPos = sub;
            RaceConfigManager.CameraFollowOffPos = RaceConfigManager.endPointerPos - sub; 
        }
        
        CommonData.WriteIntoTxt("----CameraFollowStartPos:" + RaceConfigManager.CameraFollowStartPos, true);
        CommonData.WriteIntoTxt("----CameraFollowOffPos:" + RaceConfigManager.CameraFollowOffPos, true);
        // Defaults for the end countdown and observation delay; GetReport and the reconnect path
        // can overwrite them later.
        RaceConfigManager.countEnddownTime = 57;
        RaceConfigManager.ObservatePlayerDelay = 6;
    }

	/// <summary>
	/// Builds the message other clients queue through SetPlayersPos. It holds the local player's
	/// state, plus every non-robot remote player as seen locally, with paddle flags set false.
	/// Receivers apply those entries with forward-only position and max-only coins and level, so
	/// the local view cannot pull anyone back.
	/// </summary>
	public PbMessage.ClientMessage IrcFramePos()
    {
        PbMessage.UserMessage player = new PbMessage.UserMessage();//本人
        player.StuId = RaceGameManager._instance.stuInfo.stuId;
        player.FrameIdx = frameIdx;
        player.CoinNum = RaceGameManager._instance.coinTotal;//走迷宫中获取的金币数量（减掉答题扣去的金币数量）
        player.Level = RaceGameManager._instance.evalIndex;
        //  proto的赋值
        player.Location = new PbMessage.Location();
        player.Location.Y = RaceGameManager._instance.player.localPosition.y;
        player.Location.X = RaceGameManager._instance.player.localPosition.x;
        player.Location.Z = RaceGameManager._instance.player.localPosition.z;
        player.LeftPadding = RaceGameManager._instance.isLeft;
        player.RightPadding = RaceGameManager._instance.isRight;

        PbMessage.ClientMessage message = new PbMessage.ClientMessage();
        message.Sender = player;
        foreach (var playerEntry in RaceGameManager._instance.otherPlayersDic)
        {
            if (!playerEntry.Value.isRobot)
            {
                PbMessage.UserMessage otherPlayer = new PbMessage.UserMessage();
                otherPlayer.StuId = playerEntry.Value.stuId;
                otherPlayer.FrameIdx = frameIdx;
                otherPlayer.Location = new PbMessage.Location();
                Transform otherTransform = playerEntry.Value.go.transform;
                otherPlayer.Location.Y = otherTransform.localPosition.y;
                otherPlayer.Location.X = otherTransform.localPosition.x;
                otherPlayer.Location.Z = otherTransform.localPosition.z;
                otherPlayer.LeftPadding = false;
                otherPlayer.RightPadding = false;
                otherPlayer.CoinNum = playerEntry.Value.coinNum;
                otherPlayer.Level = playerEntry.Value.evalIndex;

                message.Others.Add(otherPlayer);
            }
        }

        return message;
    }

    /// <summary>
    /// 更新IRC队列中的数据
    /// </summary>
    /// <param name="clientMessage"></param>
	public void SetPlayersPos(PbMessage.ClientMessage clientMessage)
    {
        // Before the race starts or after it stops, only the local player's own messages are kept.
        // LateUpdate applies those only after a reconnect, through Reconnection_self, once the
        // race is running; all other messages in this state are discarded.
        if (RaceGameManager._instance.gameStop || !RaceGameManager._instance.gameStart)
        {
            if (RaceGameManager._instance.stuInfo.stuId == clientMessage.Sender.StuId)
            {
                IrcFramePosQueue.Enqueue(clientMessage);
                CommonData.WriteIntoTxt("收到irc消息，但游戏未开始,加入队列，用于恢复", true);
            }
        }

        // During the race every message is queued. Once more than 40 are waiting, the oldest is
        // dropped before adding, so at most 41 are held.
        if (RaceGameManager._instance.gameStart && !RaceGameManager._instance.gameStop)
        {
            if (IrcFramePosQueue.Count > 40)
            {
                CommonData.WriteIntoTxt("移除队列中一个irc消息", true);
                IrcFramePosQueue.Dequeue();
            }

            IrcFramePosQueue.Enqueue(clientMessage);
            PbMessage.UserMessage sender = clientMessage.Sender;
            CommonData.WriteIntoTxt(" 加入队列,当前队列数：" + IrcFramePosQueue.Count + "，StuId:" + sender.StuId + "  Pos:（" +
                                    sender.Location.X + "  " + sender.Location.Y + "  " + sender.Location.Z + "）  LeftPadding:" + sender.LeftPadding + "  RightPadding:" +
                                    sender.RightPadding + "   CoinNum:" + sender.CoinNum
                                    + "    Level:" + sender.Level
                , true);
        }
    }

    /// <summary>
    /// 活动结束后 发送加入聊天室，用于 清除消息
    /// </summary>
    private void SendNativeJoinSubChatRoom()
    {
        // Message recovery starts 90 ids before the cached id for this plan, clamped at 0: a
        // cached id of 200 gives 110, and 50 gives 0.
        int tempRecoverMsgId = RaceThrougnCacheTools.RaceCacheMsgId(GameConfig.plan_id) - 90;
        if (tempRecoverMsgId<0)
        {
            tempRecoverMsgId = 0;
        }
        // recoverMsgKey concatenates, with no separators, the plan id, the frame-sync event type
        // number and the student id.
        joinChatSubRoom_cs req = new joinChatSubRoom_cs()
        {
            roomId = PlayerData_BeforeClassGame.Instance.roomId,
            groupId = PlayerData_BeforeClassGame.Instance.stuInfo.groupId,
            stuId = PlayerData_BeforeClassGame.Instance.stuInfo.stuId,
            recoverMsgKey = GameConfig.plan_id + "" + (int)StaticConfig.IRCEventType.IRCEventType_Frame_Synchronize +
                            PlayerData_BeforeClassGame.Instance.stuInfo.stuId,
            recoverMsgId = tempRecoverMsgId,
            online = true,
            type = (int)MessageTypes.MSG_itemRaceStuBase,
        };
        CommonData.WriteIntoTxt(CommonData.GetTime() + " 发送加入聊天室消息：" + req.SaveToString(), true);
        // The request is serialised with SaveToString and handed to the native side under the
        // join-sub-chat-room API name.
        NativeManager.SendNativeCommonMessage(GameApiConfig.JoinChatSubRoomAPI, req.SaveToString());
    }
    
}
