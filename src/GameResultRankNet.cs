/*
 * Builds a RankListReq from GameConfig ids and the student's group and batch, sends it as JSON to
 * the rank list endpoint and parses the reply. ProcessSC splits the reply into success and
 * failure. On failure the callback still runs with failMes, and then a network error canvas offers
 * a retry that calls getRankingList again with the same callback, so that callback may run more
 * than once.
 */
using HotUpdate;
using System;
using System.Collections.Generic;
using UnityEngine;
using YooAsset;

public class GameResultRankNet
{
    /// <summary>
    /// 加载排行榜
    /// </summary>
    public static void getRankingList(Action<RankListResp> scCallBack = null)
    {
        RankListReq rankListReq = new RankListReq()
        {
            bizId = GameConfig.biz_id,
            stuId = GameConfig.stu_id,
            classId = GameConfig.class_id,
            planId = GameConfig.plan_id,
            groupId = PlayerData_BeforeClassGame.Instance.stuInfo.groupId,
            batchId = PlayerData_BeforeClassGame.Instance.stuInfo.batchId,
        };
        // JsonUtility writes the request's public int fields as the JSON body.
        string jsonUserData = rankListReq.SaveToString();
        MonoSinglton<NetManager>.Instance.SendServerMessage("/puzzle/preGame/getRankList", jsonUserData, (sc) =>
        {
            CommonData.WriteIntoTxt("getRankList:" + sc);
            RankListResp listResp = RankListResp.CreateFromJSON(sc);
            MonoSinglton<NetManager>.Instance.ProcessSC(listResp, listResp.stat, listResp.code, listResp.msg, (resp) =>
            {
                scCallBack?.Invoke(resp);
            }, (failMes) =>
            {
                scCallBack?.Invoke(failMes);
                CommonData.WriteIntoTxt("getRankList error.Try again.");
                // Each retry builds a new request from the current GameConfig and player data.
                MonoSinglton<CharacterManager>.Instance.CreateNetErrorCanvas(true, (e) => {
                    getRankingList(scCallBack);
                });
            });
        }, -1);
    }
}
