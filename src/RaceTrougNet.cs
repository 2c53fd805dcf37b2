/*
 * Static request helpers for the race backend. Each one sends a JSON body through
 * NetManager.SendServerMessage, parses the reply as RaceMaterialnfo and lets NetManager.ProcessSC
 * choose the success or failure branch from its stat, code and msg.
 */
using System;
using HotUpdate.UI.RaceThrough.DynamicMap.bean;
using Protocol;
using UnityEngine;


public static class RaceTrougNet
{

    /// <summary>
    /// 获取改会话的静态配置和源数据
    /// </summary>
    public static void RaceTroughMap_cs(Action<RaceMaterialnfo> scCallBack = null)
    {
        commonlive_params mparam = new commonlive_params
        {
            stuId = GameConfig.stu_id,
            planId = GameConfig.plan_id,
            classId = GameConfig.class_id,
            bizId = GameConfig.biz_id
        };

        string param = mparam.SaveToString();

        MonoSinglton<NetManager>.Instance.SendServerMessage("/puzzle/preGame/getMaterialInfo", param, (string sc) =>
        {
            CommonData.WriteIntoTxt("getMaterialInfo:" + sc);
            RaceMaterialnfo info = RaceMaterialnfo.CreateFromJSON(sc);

            MonoSinglton<NetManager>.Instance.ProcessSC<RaceMaterialnfo>(info, info.stat, info.code, info.msg, (res) =>
            {
                PlayerData_RaceThrough.Instance.UpdateRaceMaterialData(info);
                scCallBack?.Invoke(info);
            }, (failMes) =>
            {
                MonoSinglton<CharacterManager>.Instance.CreateNetErrorCanvas(true, (str) =>
                {
                    MonoSinglton<CharacterManager>.Instance.CreateNetErrorCanvas(false, null);
                    RaceTroughMap_cs(scCallBack);
                });
                return;
            });
        }, -1);
    }



    /// <summary>
    /// 答题提交接口
    /// </summary>
    /// <param name="param"></param>

    public static void RaceTroughVoiceRecSubmit_cs(string param, Action<bool> scCallBack = null)
    {

        MonoSinglton<NetManager>.Instance.SendServerMessage("/puzzle/preGame/reportScore", param, (string sc) =>
        {
            RaceMaterialnfo info = RaceMaterialnfo.CreateFromJSON(sc);

            MonoSinglton<NetManager>.Instance.ProcessSC<RaceMaterialnfo>(info, info.stat, info.code, info.msg, (res) =>
            {
                scCallBack?.Invoke(true);
            }, (failMes) =>
            {
                CommonData.WriteIntoTxt("提交答题接口异常！！！");
                scCallBack?.Invoke(false);
            });
        }, -1);
    }
}
