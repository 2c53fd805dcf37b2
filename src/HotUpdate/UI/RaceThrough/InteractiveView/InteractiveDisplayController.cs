/*
 * Rebuilds the race's interactive display view as stage events arrive. While the component is
 * enabled it listens for the events. Each stage event destroys the current InteractiveDisplayView
 * children, except one that is showing its countdown panel, and then loads a new view tagged with
 * that event. Some events also load the ranking list. StageRankEnd stores the final ranking and
 * opens a reward panel for this student. When HideRewardResult returns the matching key, the
 * stored ranking is shown in GameResultRanking. After EndGameTimeEnd, no further rebuilds happen,
 * and ClearAllResource destroys the whole object.
 */
using System;
using System.Collections.Generic;
using Google.Protobuf;
using YooAsset;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using BeforeClassGame.Interaction.bean;
using HotUpdate.UI.BeforeClassGame.Interaction.bean;

namespace HotUpdate.UI.RaceThrough.InteractiveView
{
    public class InteractiveDisplayController : MonoBehaviour
    {
        /// <summary>
        /// Set by StageRankEndValue and read later by RewardResultValue; it stays null until the
        /// final ranking arrives.
        /// </summary>
        private List<RankListResp.RankListItem> rankList = null; // 排行榜
        void Start()
        {
            // The flag is static, so it is shared by every instance and outlives scenes; each new
            // controller resets it here.
            isIrc321Start = false;
        }
        /// <summary>
        /// This static counter is never reset, so view names stay unique across controllers and
        /// across rebuilds.
        /// </summary>
        private static int index = 0;
        public static bool isIrc321Start = false; // 交互题是否开始
        /// <summary>
        /// Each handler added here is removed in OnDisable, so a disabled controller receives no
        /// events; the two lists must stay in step.
        /// </summary>
        void OnEnable()
        {
            EventManager.instance.AddEvent(GameEvent.InitPlayersComplete, InitPlayersCompleteValue);
            EventManager.instance.AddEvent(GameEvent.StudentsAreInPositionStart, StudentsAreInPositionStartValue);
            EventManager.instance.AddEvent(GameEvent.AboutToEnterAnswerArea, AboutToEnterAnswerAreaValue);
            EventManager.instance.AddEvent(GameEvent.EnterAnswerAreaEnd, EnterAnswerAreaEndValue);
            EventManager.instance.AddEvent(GameEvent.ReachTheEndGameStart, ReachTheEndGameStartValue);
            EventManager.instance.AddEvent(GameEvent.ReachTheEndGameEnd, ReachTheEndGameEndValue);
            EventManager.instance.AddEvent(GameEvent.EndGameTimeStart, EndGameTimeStartValue);
            EventManager.instance.AddEvent(GameEvent.EndGameTimeEnd, EndGameTimeEndValue);
            EventManager.instance.AddEvent(GameEvent.StageRankEnd, StageRankEndValue);
            EventManager.instance.AddEvent(GameEvent.HideRewardResult, RewardResultValue);
            EventManager.instance.AddEvent(GameEvent.InitRankList, InitRankList);
            EventManager.instance.AddEvent(GameEvent.RaceReconnection, RaceReconnection);
            EventManager.instance.AddEvent(GameEvent.StudentsAreInPositionEnd, StudentsAreInPositionEndValue);
            EventManager.instance.AddEvent(GameEvent.ClearAllResource, ClearAllResourceValue);
        }

        void OnDisable()
        {
            EventManager.instance.RemoveEventFunc(GameEvent.InitPlayersComplete, InitPlayersCompleteValue);
            EventManager.instance.RemoveEventFunc(GameEvent.StudentsAreInPositionStart, StudentsAreInPositionStartValue);
            EventManager.instance.RemoveEventFunc(GameEvent.AboutToEnterAnswerArea, AboutToEnterAnswerAreaValue);
            EventManager.instance.RemoveEventFunc(GameEvent.EnterAnswerAreaEnd, EnterAnswerAreaEndValue);
            EventManager.instance.RemoveEventFunc(GameEvent.ReachTheEndGameStart, ReachTheEndGameStartValue);
            EventManager.instance.RemoveEventFunc(GameEvent.ReachTheEndGameEnd, ReachTheEndGameEndValue);
            EventManager.instance.RemoveEventFunc(GameEvent.EndGameTimeStart, EndGameTimeStartValue);
            EventManager.instance.RemoveEventFunc(GameEvent.EndGameTimeEnd, EndGameTimeEndValue);
            EventManager.instance.RemoveEventFunc(GameEvent.StageRankEnd, StageRankEndValue);
            EventManager.instance.RemoveEventFunc(GameEvent.HideRewardResult, RewardResultValue);
            EventManager.instance.RemoveEventFunc(GameEvent.InitRankList, InitRankList);
            EventManager.instance.RemoveEventFunc(GameEvent.RaceReconnection, RaceReconnection);
            EventManager.instance.RemoveEventFunc(GameEvent.StudentsAreInPositionEnd, StudentsAreInPositionEndValue);
            EventManager.instance.RemoveEventFunc(GameEvent.ClearAllResource, ClearAllResourceValue);
        }

        /// <summary>
        /// Reconnection, students in position and rank-list initialisation all reload only the
        /// ranking list into this transform.
        /// </summary>
        private void RaceReconnection(List<object> data)
        {
            RankingList.LoadResource(this.transform);
        }

        private void StudentsAreInPositionEndValue(List<object> data)
        {
            RankingList.LoadResource(this.transform);
        }

        private void InitRankList(List<object> data)
        {
            RankingList.LoadResource(this.transform);
        }


        void OnApplicationFocus(bool hasFocus) {
            if (hasFocus)
            {
                CommonData.WriteIntoTxt("OnApplicationFocus", true);
                EventManager.instance.SendEvent(GameEvent.InitPlayersComplete, null);
            }
        }


        private void InitPlayersCompleteValue(List<object> data){
            LoadResource(GameEvent.InitPlayersComplete);
        }

        private void StudentsAreInPositionStartValue(List<object> data) {
            LoadResource(GameEvent.StudentsAreInPositionStart);
            MonoSinglton<LogManager>.Instance.LogRaceSnoEvent("100.1","start","","","","",0,0);
        }

        private void AboutToEnterAnswerAreaValue(List<object> data) {
            LoadResource(GameEvent.AboutToEnterAnswerArea);
        }

        private void EnterAnswerAreaEndValue(List<object> data) {
            LoadResource(GameEvent.EnterAnswerAreaEnd);
        }

        private void ReachTheEndGameStartValue(List<object> data) {
            LoadResource(GameEvent.ReachTheEndGameStart);
        }

        private void ReachTheEndGameEndValue(List<object> data) {
            LoadResource(GameEvent.ReachTheEndGameEnd);
        }

        private void EndGameTimeEndValue(List<object> data) {
            LoadResource(GameEvent.EndGameTimeEnd);
            MonoSinglton<LogManager>.Instance.LogRaceSnoEvent("102","finish","","","","",0,0);
        }

        private void EndGameTimeStartValue(List<object> data) {
            // A player who has already reached the end also gets the ranking list, in addition to
            // the countdown view.
            if (RaceGameManager._instance.isReached)
            {
                RankingList.LoadResource(this.transform);
            }
            LoadResource(GameEvent.EndGameTimeStart);
        }

        private void StageRankEndValue(List<object> data) {
            CommonData.WriteIntoTxt("最后排行榜",true);
            // data must hold at least one element. An element that is not a list of rank items
            // becomes null and falls into the empty branch.
            rankList = data[0] as List<RankListResp.RankListItem>;
            if (rankList != null && rankList.Count > 0){
                CommonData.WriteIntoTxt("最后排行榜:" + rankList.Count, true);
                // Every entry is checked. A matching student opens one reward panel, and each
                // non-matching entry writes its own "not in ranking" log line.
                foreach (var item in rankList)
                {
                    CommonData.WriteIntoTxt("最后排行榜遍历:" + item.stuInfo.stuId, true);
                    if (item.stuInfo.stuId == GameConfig.stu_id){
                        // Each reward's resourceId is turned into a string (for example, 5 becomes
                        // "5") and its count is copied as-is.
                        List<global::BeforeClassGame.Interaction.bean.RewordInfo> rewordInfos = new List<global::BeforeClassGame.Interaction.bean.RewordInfo>();
                        foreach (var reward in item.rewardList)
                        {
                            global::BeforeClassGame.Interaction.bean.RewordInfo rewordInfo = new global::BeforeClassGame.Interaction.bean.RewordInfo();
                            rewordInfo.resourceId = reward.resourceId.ToString();
                            rewordInfo.num = reward.num;
                            rewordInfos.Add(rewordInfo);
                        }
                        // The list is captured by the callback. The "InteractiveDisplayGameEnd"
                        // key comes back through HideRewardResult, which is how RewardResultValue
                        // knows to show the final ranking.
                        GameConfig.package.LoadAssetAsync<GameObject>("RewardResult").Completed += handle =>{
                            GameObject rewardResult = GameObject.Instantiate((GameObject)handle.AssetObject, this.transform);
                            rewardResult.SendMessage("getRewardResultData", new RewardResultData("InteractiveDisplayGameEnd", (int)ResultModel.REWARD, rewordInfos));
                        };
                    }else{
                        CommonData.WriteIntoTxt("排行榜中没有本人", true);
                    }
                }
            }else{
                CommonData.WriteIntoTxt("最后排行榜为空",true);
            }
        }

        /**显示奖励界面回调*/
        private void RewardResultValue(List<object> data){
            // data[0] must be a string. Keys from any other panel are ignored.
            string mkey = (string)data[0];
            if (!string.IsNullOrEmpty(mkey) && mkey.Equals("InteractiveDisplayGameEnd")){
                // Uses the ranking stored by StageRankEndValue.
                GameResultRanking.LoadResource(this.transform, rankList);
            }
        }

        // 加载资源
        public void LoadResource(GameEvent gameEvent) {
            // Once EndGameTimeEnd has started loading, later stage events and focus replays leave
            // the final view in place.
            if (isGameOver){
                return;
            }
            // 遍历所有挂载当前脚本的子物体
            foreach (Transform item in transform)
            {
                // 判断物体是否为空并且名字中存在某串字符串
                if (item != null && !string.IsNullOrEmpty(item.name) && item.name.Contains("InteractiveDisplayView"))
                {
                    // 判断是否要保留开始倒计时的预制体
                    if (gameEvent != GameEvent.EndGameTimeStart) {
                        // Find looks only at direct children of the view with this exact name.
                        Transform EndGameTimeStartPanel = item.Find("EndGameTimeStartPanel");
                        // A view with an active countdown panel survives every event except
                        // EndGameTimeStart. For example, if AboutToEnterAnswerArea arrives during
                        // the countdown, that view is kept and the new view is added next to it.
                        if (EndGameTimeStartPanel != null && EndGameTimeStartPanel.gameObject.activeInHierarchy)
                        {
                            // 跳过当前循环
                            continue;
                        }
                    }
                    // Destroy is deferred to the end of the frame, so destroying children here
                    // does not disturb the iteration over transform.
                    CommonData.WriteIntoTxt("destroy " + item.name,true);
                    //销毁挂载当前脚本的物体
                    Destroy(item.gameObject);
                }
            }
            // 游戏结束标记
            if (gameEvent == GameEvent.EndGameTimeEnd) {
                // Set before the load, so a stage event arriving while it loads cannot rebuild the
                // views over the final one.
                isGameOver = true;
            }
            // 预加载加载UI界面
            GameConfig.package.LoadAssetAsync<GameObject>("InteractiveDisplayView").Completed += handle =>
            {
                // 预制体挂载在当前脚本的子物体上
                GameObject obj = GameObject.Instantiate((GameObject)handle.AssetObject, transform);
                // Numbered names such as InteractiveDisplayView_1 and InteractiveDisplayView_2
                // still contain "InteractiveDisplayView", so the next call finds and removes them.
                obj.name = "InteractiveDisplayView_" + (++index);
                CommonData.WriteIntoTxt("init " + obj.name,true);
                // The event is passed to getInteractiveDisplayStatus on the new view so that it
                // can choose which stage to show.
                obj.SendMessage("getInteractiveDisplayStatus", gameEvent);
            };
        }

        /// <summary>
        /// This flag is per instance and is never reset; only a new controller starts over.
        /// </summary>
        private bool isGameOver = false; // 游戏结束标记

        private void ClearAllResourceValue(List<object> data)
        {
            // Destroying the object also runs OnDisable, which removes every event handler.
            OnDestory();
        }

        /// <summary>
        /// 当切换场景时卸载该脚本，提供外部调用
        /// </summary>
        public void OnDestory()
        {
            if (transform != null)
            {
                Destroy(transform.gameObject);
            }
        }
    }
}
