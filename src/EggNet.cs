/*
 * Wraps the server calls that move a pet egg along: starting incubation, spending energy to speed
 * it up, breaking it open, and compounding fragments into an egg. Each method serializes a request
 * carrying GameConfig.stu_id, posts it through NetManager.SendServerMessage, parses the reply into
 * the matching response type and hands it to ProcessSC, which picks the success or failure lambda.
 * Success updates PlayerData's egg and resource caches, and failure shows the server's own msg
 * through TipsPanel. Click and show events go to LogManager with result 0 for success and 1 for
 * failure. Breaking an egg chains into CharacterManager's opening animation, the PetTips panel and
 * a backpack reload.
 */
using Protocol;
using System;

public static class EggNet
{
    /// <summary>
    /// Set from the egg id at the start of each EggBreak_cs call, before the request is sent.
    /// </summary>
    private static int eggBreakID;

    /// <summary>
    /// 宠物蛋开始孵化
    /// </summary>
    public static void BallsIncubate_cs(int ball_id)
    {
        ballsincubate_cs ballsincubate_Cs = new ballsincubate_cs
        {
            ball_id = ball_id,
            stu_id = GameConfig.stu_id
        };
        string requestStringData = ballsincubate_Cs.SaveToString();
        UnityEngine.Debug.Log("开始孵化宠物 cs " + requestStringData);
        MonoSinglton<NetManager>.Instance.SendServerMessage("/v1/balls/incubate", requestStringData, (sc) =>
        {
            ballsincubate_sc ballsincubate_Sc = ballsincubate_sc.CreateFromJSON(sc);
            // Both branches log pet_egg_click_incubate and differ only in result, 0 on success and
            // 1 on failure. The tip is shown only on failure, and it uses the msg text parsed from
            // the same reply.
            MonoSinglton<NetManager>.Instance.ProcessSC(ballsincubate_Sc, ballsincubate_Sc.stat, ballsincubate_Sc.code, ballsincubate_Sc.msg,
                (a) =>
                {
                    PlayerData.Instance.UpdateEggState(ballsincubate_Sc);
                    LogInfo chick_log = new LogInfo();
                    chick_log.eventtype = "pet_egg_click_incubate";
                    chick_log.result = 0;
                    MonoSinglton<LogManager>.Instance.SendPetLog(LogManager.LogType.LogType_Click,chick_log);
                   
                }, (failMes) =>
                {
                    TipsPanel.Instance.ShowTips(ballsincubate_Sc.msg, 1);
                    LogInfo chick_log = new LogInfo();
                    chick_log.eventtype = "pet_egg_click_incubate";
                    chick_log.result = 1;
                    MonoSinglton<LogManager>.Instance.SendPetLog(LogManager.LogType.LogType_Click,chick_log);

                });
        }, -1);
    }

    // 宠物蛋加速孵化
    public static void BallsAccelerated_cs(int ball_id, int action_num)
    {
        // resource_id is always GameConfig.energyResourcesID, so every acceleration request names
        // the energy resource. action_num is forwarded exactly as the caller passed it.
        ballsaccelerated_cs ballsaccelerated_Cs = new ballsaccelerated_cs
        {
            ball_id = ball_id,
            resource_id=GameConfig.energyResourcesID,
            stu_id = GameConfig.stu_id,
            action_num = action_num
        };
        string requestStringData = ballsaccelerated_Cs.SaveToString();
        UnityEngine.Debug.Log("宠物蛋加速孵化 cs " + requestStringData);
        MonoSinglton<NetManager>.Instance.SendServerMessage("/v1/balls/accelerated", requestStringData, (sc) =>
        {
            // The cache and energy change only on success; on failure the server's message is
            // shown. The backpack refresh runs either way, so the energy preview is redrawn.
            ballsaccelerated_sc ballsaccelerated_Sc = ballsaccelerated_sc.CreateFromJSON(sc);
            MonoSinglton<NetManager>.Instance.ProcessSC(ballsaccelerated_Sc, ballsaccelerated_Sc.stat, ballsaccelerated_Sc.code, ballsaccelerated_Sc.msg,
                (a) =>
                {
                    PlayerData.Instance.UpdateEggState(ballsaccelerated_Sc);//更新本地缓存
                    // The local energy count is refreshed from the server-reported remain_energy
                    // rather than being computed on the client.
                    PlayerData.Instance.RefreshResCountByType(StaticConfig.Unity_ResourcesType.Energy,ballsaccelerated_Sc.data.remain_energy);//刷新能量值
                }, (failMes) =>
                {
                    TipsPanel.Instance.ShowTips(ballsaccelerated_Sc.msg, 1);
                });
            EventManager.instance.SendEvent(GameEvent.Refresh_Backpack);//刷新背包
        }, -1);
    }

    /// <summary>
    /// 蛋孵化成功，保存结果
    /// 并获得新的宠物
    /// </summary>
    public static void EggBreak_cs(int egg_id, Action<string> scCallBack=null)
    {
        eggBreakID = egg_id;
        eggbreak_cs eggbreak_Cs = new eggbreak_cs
        {
            egg_id = egg_id,
            stu_id = GameConfig.stu_id
        };
        string requestStringData = eggbreak_Cs.SaveToString();
        UnityEngine.Debug.Log("宠物蛋孵化宠物 cs " + requestStringData);
        MonoSinglton<NetManager>.Instance.SendServerMessage("/v1/user/egg/break", requestStringData, (sc) =>
        {
            eggbreak_sc eggbreak_Sc = eggbreak_sc.CreateFromJSON(sc);
            MonoSinglton<NetManager>.Instance.ProcessSC(eggbreak_Sc, eggbreak_Sc.stat, eggbreak_Sc.code, eggbreak_Sc.msg,
                (a) =>
                {
                    // A type-3 reply stops here. The tip is shown and the caller gets the
                    // not-hatched string, while the TapEgg handler is left in place and no opening
                    // animation, panel or backpack reload happens.
                    if (eggbreak_Sc.data.type == 3)//未孵化
                    {
                        TipsPanel.Instance.ShowTips(eggbreak_Sc.msg, 1);
                        scCallBack?.Invoke("未孵化");
                        return;
                    }

                    // TapEgg listeners are removed only after the type-3 check, so they remain
                    // registered for an egg that has not hatched.
                    EventManager.instance.RemoveEventDirectly(GameEvent.TapEgg);
                    LogInfo chick_log = new LogInfo();
                    chick_log.eventtype = "pet_egg_show_pet";
                    // The log ids come from pet_info when it is present, otherwise from jem_info,
                    // where both fields take the gem's resource_id. With neither, or with no data
                    // at all, both ids are 0.
                    if (eggbreak_Sc !=null && eggbreak_Sc.data !=null) 
                    {
                        if (eggbreak_Sc.data.pet_info !=null)
                        {
                            chick_log.pet_id = eggbreak_Sc.data.pet_info.pet_id;
                            chick_log.resources_id = eggbreak_Sc.data.pet_info.resource_id;
                        }else if (eggbreak_Sc.data.jem_info != null) 
                        {
                            chick_log.pet_id = eggbreak_Sc.data.jem_info.resource_id;
                            chick_log.resources_id = eggbreak_Sc.data.jem_info.resource_id;
                        }else
                        {
                            chick_log.pet_id = 0;
                            chick_log.resources_id = 0;
                        }
                    }else
                    {
                        chick_log.pet_id = 0;
                        chick_log.resources_id = 0;
                    }
                    MonoSinglton<LogManager>.Instance.SendPetLog(LogManager.LogType.LogType_Show, chick_log);

                        // Order matters here. The opening animation runs first, and its callback
                        // opens PetTips in eggBreak mode with the reply data. Only after the panel
                        // has opened does the caller receive the success string and the backpack
                        // reload start; that reload's callback does nothing.
                        MonoSinglton<CharacterManager>.Instance.OpenEgg(() =>
                        {
                            MonoSinglton<UIManager>.Instance.OpenPanelSync(UIManager.PanelType.PetTips, "eggBreak", eggbreak_Sc.data, (go) =>//宠物带出来
                            {
                                scCallBack?.Invoke("开蛋成功");
                                PetCultivateNet.Backpack_cs((success) =>
                                {
                                });
                            });
                        });
                });
        }, -1);
    }

    // 宠物蛋合成（碎片换宠物蛋）
    public static void EggCompound_cs(Action<int, int, int> scallBack)
    {
        // The request carries only the student id. On success the callback receives egg_id,
        // background_color_id and arabesques_id in that order, before the synthesis click is
        // logged. On failure the callback is not called, and result 1 is logged before the tip
        // appears.
        eggcompound_cs eggcompound_Cs = new eggcompound_cs
        {
            stu_id = GameConfig.stu_id
        };
        string requestStringData = eggcompound_Cs.SaveToString();
        UnityEngine.Debug.Log("宠物蛋合成(碎片换宠物蛋) cs " + requestStringData);
        MonoSinglton<NetManager>.Instance.SendServerMessage("/v1/user/egg/compound", requestStringData, (sc) =>
        {
            eggcompound_sc eggcompound_Sc = eggcompound_sc.CreateFromJSON(sc);
            MonoSinglton<NetManager>.Instance.ProcessSC(eggcompound_Sc, eggcompound_Sc.stat, eggcompound_Sc.code, eggcompound_Sc.msg,
                (a) =>
                {
                    scallBack?.Invoke(eggcompound_Sc.data.egg_id, eggcompound_Sc.data.background_color_id, eggcompound_Sc.data.arabesques_id);
                    LogInfo compound_log = new LogInfo();
                    compound_log.eventtype = "pet_egg_click_synthesis";
                    compound_log.result = 0;
                    MonoSinglton<LogManager>.Instance.SendPetLog(LogManager.LogType.LogType_Click, compound_log);
                }, (failMes) =>
                {
                    LogInfo compound_log = new LogInfo();
                    compound_log.eventtype = "pet_egg_click_synthesis";
                    compound_log.result = 1;
                    MonoSinglton<LogManager>.Instance.SendPetLog(LogManager.LogType.LogType_Click, compound_log);
                    TipsPanel.Instance.ShowTips(eggcompound_Sc.msg, 1);
                });
        }, -1);
    }
}
