/*
 * Wraps four server requests for the pet main page. Each method serializes a request, sends it
 * through NetManager to a path, parses the reply and lets ProcessSC choose the success or failure
 * branch. On success, the reply is stored in PlayerData or PlayerData_BeforeClassGame where
 * relevant and then passed to the optional callback. On failure, three of the methods show the
 * network-error canvas; when it reports back, they hide it and resend the same request with the
 * same callback. MainPetOpenBox_cs instead reports failure through its callback.
 */
using System;
using HotUpdate.Utils;
using Protocol;
using UnityEngine;

public static class MainPetNet
{
    
    
    /// <summary>
    /// 资源请求
    /// </summary>
    /// <param name="scCallBack"></param>
    public static void Resource_cs(Action<resource_sc_Data_List> scCallBack = null)
    {
        // The request carries fixed field values; the reply's data goes into PlayerData before the
        // callback sees it.
        resource_cs protocol = new resource_cs();
        protocol.resource_type = "4";
        protocol.from = "unity";
        string protocolMes = protocol.SaveToString();

        MonoSinglton<NetManager>.Instance.SendServerMessage("/v1/resource/get", protocolMes,
            (sc) =>
            {
                resource_sc obj = resource_sc.CreateFromJSON(sc);
                MonoSinglton<NetManager>.Instance.ProcessSC(obj, obj.stat, obj.code, obj.msg,
                    (a) => 
                    {
                        // PlayerData is updated first, so the callback can already read the new
                        // resources from it.
                        PlayerData.Instance.UpdateResource(obj.data);
                        scCallBack?.Invoke(obj.data);
                    },
                    (failMes) =>
                    {
                        MonoSinglton<CharacterManager>.Instance.CreateNetErrorCanvas(true,b =>
                        {
                            MonoSinglton<CharacterManager>.Instance.CreateNetErrorCanvas(false, null);
                            // 继续发送协议
                            Resource_cs(scCallBack);
                        });
                    });
                
            },1);
    }

    public static void MainPetReport_cs(Action<mainpetreport_sc> scCallBack = null)
    {
        // Sends the student, plan, class and business ids from GameConfig; the request and the raw
        // reply are also written to the text log.
        commonlive_params protocol = new commonlive_params();
        protocol.stuId = GameConfig.stu_id;
        protocol.planId = GameConfig.plan_id;
        protocol.classId = GameConfig.class_id;
        protocol.bizId = GameConfig.biz_id;
        string protocolMes = protocol.SaveToString();

        MonoSinglton<NetManager>.Instance.SendServerMessage("/puzzle/preGame/pet/report", protocolMes,
            (sc) =>
            {
                CommonData.WriteIntoTxt("report 请求：" + protocolMes + ", report result:" + sc, true);
                mainpetreport_sc obj = mainpetreport_sc.CreateFromJSON(sc);
                MonoSinglton<NetManager>.Instance.ProcessSC(obj, obj.stat, obj.code, obj.msg,
                    (a) => 
                    {
                        // The reply is stored before the callback runs, and its room id is logged.
                        PlayerData_BeforeClassGame.Instance.UpdateMainPetDataInfo(obj);
                        CommonData.WriteIntoTxt("接口刷新更新组ID：" + obj.data.roomId, true);
                        scCallBack?.Invoke(obj);
                    },
                    (failMes) =>
                    {
                        CommonData.WriteIntoTxt("获取课前游戏主页面数据异常！！！", true);
                        MonoSinglton<CharacterManager>.Instance.CreateNetErrorCanvas(true,b =>
                        {
                            MonoSinglton<CharacterManager>.Instance.CreateNetErrorCanvas(false, null);
                            // 继续发送协议
                            MainPetReport_cs(scCallBack);
                        });
                    });
                
            });
    }
    
    /// <summary>
    /// Unlike the other methods, this one does not retry: failure calls back with null and false,
    /// so callers must check the flag before using the reply.
    /// </summary>
    public static void MainPetOpenBox_cs(Action<mainpetsignbox_sc, bool> scCallBack = null)
    {
        commonlive_params protocol = new commonlive_params();
        protocol.stuId = GameConfig.stu_id;
        protocol.planId = GameConfig.plan_id;
        protocol.classId = GameConfig.class_id;
        protocol.bizId = GameConfig.biz_id;
        string protocolMes = protocol.SaveToString();

        MonoSinglton<NetManager>.Instance.SendServerMessage("/puzzle/pregame/honour/signbox", protocolMes,
            (sc) =>
            {
                mainpetsignbox_sc obj = mainpetsignbox_sc.CreateFromJSON(sc);
                MonoSinglton<NetManager>.Instance.ProcessSC(obj, obj.stat, obj.code, obj.msg,
                    (a) => 
                    {
                        scCallBack?.Invoke(obj, true);
                    },
                    (failMes) =>
                    {
                        scCallBack?.Invoke(null, false);
                    });
                
            });
    }

    public static void MainPetGetTaskInfo_cs(Action<TaskStartTimes> scCallBack = null)
    {
        commonlive_params protocol = new commonlive_params();
        protocol.stuId = GameConfig.stu_id;
        protocol.planId = GameConfig.plan_id;
        protocol.classId = GameConfig.class_id;
        protocol.bizId = GameConfig.biz_id;
        string protocolMes = protocol.SaveToString();

        MonoSinglton<NetManager>.Instance.SendServerMessage("/puzzle/pregame/honour/getTaskInfos", protocolMes,
            (sc) =>
            {
                // The reply is parsed as the report type, and only its taskStartTimes goes to the
                // callback; nothing is stored.
                mainpetreport_sc obj = mainpetreport_sc.CreateFromJSON(sc);
                MonoSinglton<NetManager>.Instance.ProcessSC(obj, obj.stat, obj.code, obj.msg,
                    (a) => 
                    {
                        scCallBack?.Invoke(obj.data.taskStartTimes);
                    },
                    (failMes) =>
                    {
                        MonoSinglton<CharacterManager>.Instance.CreateNetErrorCanvas(true,b =>
                        {
                            MonoSinglton<CharacterManager>.Instance.CreateNetErrorCanvas(false, null);
                            // 继续发送协议
                            MainPetGetTaskInfo_cs(scCallBack);
                        });
                    });
                
            });
    }
    
}
