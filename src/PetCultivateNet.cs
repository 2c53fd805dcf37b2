/*
 * Holds the pet-side server calls: reading resources and the backpack, the play-time limit,
 * feeding and stage-up, showing a pet, saving equipment, and reading and reporting onboarding
 * steps. Each call builds a request and sends it with NetManager.SendServerMessage. Most calls
 * route the parsed reply through ProcessSC, whose success branch writes into PlayerData,
 * GuideDataManager or events. Showing a pet, saving equipment and breaking eggs reload the
 * backpack through Backpack_cs, and reporting onboarding steps reloads the guide list through
 * Onboardingget_cs. When the resource or backpack read fails, CharacterManager's network-error
 * canvas appears, and its button hides the canvas and retries.
 */
using Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PetCultivateNet
{
    /// <summary>
    /// 获取玩家拥有的全部资源
    /// </summary>
    public static void Resource_cs(Action<resource_sc_Data_List> scCallBack = null)
    {
        resource_cs resource_Cs = new resource_cs();
        // resource_type and from are fixed values. The reply replaces PlayerData's resources
        // before the optional callback receives the same data.
        resource_Cs.resource_type = "4";
        resource_Cs.from = "unity";
        string requestStringData = resource_Cs.SaveToString();
        MonoSinglton<NetManager>.Instance.SendServerMessage("/v1/resource/get", requestStringData, (sc) =>
        {
            resource_sc resource_sc = Protocol.resource_sc.CreateFromJSON(sc);
            MonoSinglton<NetManager>.Instance.ProcessSC(resource_sc, resource_sc.stat, resource_sc.code, resource_sc.msg,
                (a) =>
                {
                    PlayerData.Instance.UpdateResource(resource_sc.data);
                    scCallBack?.Invoke(resource_sc.data);
                }, (failMes) =>
                {
                    // Each press of the error canvas button hides it and calls Resource_cs again
                    // with the same callback. The callback therefore runs only after a successful
                    // reply.
                    MonoSinglton<CharacterManager>.Instance.CreateNetErrorCanvas(true, (botton) =>
                    {
                        MonoSinglton<CharacterManager>.Instance.CreateNetErrorCanvas(false, null);
                        Resource_cs(scCallBack);
                    });
                });
        }, -1);
    }
    /// <summary>
    /// 获取背包信息
    /// </summary>
    public static void Backpack_cs(Action<string> scCallBack = null)
    {
        // All four need_ flags are set, so props, eggs, pets and skins are requested together in
        // one reply.
        backpack_cs backpack_Cs = new backpack_cs
        {
            stu_id = GameConfig.stu_id,
            need_prop = true,
            need_egg = true,
            need_pet = true,
            need_skin = true
        };

        string requestStringData = backpack_Cs.SaveToString();
        MonoSinglton<NetManager>.Instance.SendServerMessage("/v1/user/backpack/get", requestStringData, (sc) =>
        {
            backpack_sc backpack_Sc = backpack_sc.CreateFromJSON(sc);
            MonoSinglton<NetManager>.Instance.ProcessSC(backpack_Sc, backpack_Sc.stat, backpack_Sc.code, backpack_Sc.msg,
                (a) =>
                {
                    PlayerData.Instance.UpdateBackpack(backpack_Sc);
                    // NativeManager.SceneLoaded receives "1" after the backpack is stored and "0"
                    // when the read fails.
                    NativeManager.SceneLoaded("1");
                }, (failMes) =>
                {
                    MonoSinglton<CharacterManager>.Instance.CreateNetErrorCanvas(true, (botton) =>
                    {
                        MonoSinglton<CharacterManager>.Instance.CreateNetErrorCanvas(false, null);
                        // The retry button resends both the backpack read and the onboarding read,
                        // each with its own reply handling.
                        Backpack_cs(scCallBack);
                        Onboardingget_cs();
                    });
                    NativeManager.SceneLoaded("0");
                });
            // This call sits outside both ProcessSC branches, so the callback gets the raw reply
            // string after ProcessSC returns, on success and failure alike.
            scCallBack?.Invoke(sc);
        }, -1);
    }
    public static void Backtestpack_cs(Action<string> scCallBack = null)
    {
        backpack_cs backpack_Cs = new backpack_cs
        {
            stu_id = GameConfig.stu_id,
            need_prop = true,
            need_egg = true,
            need_pet = true,
            need_skin = true
        };

        string requestStringData = backpack_Cs.SaveToString();
        // Sends the same request as Backpack_cs to the /test/ path. Success only updates
        // PlayerData, failure does nothing, no SceneLoaded is sent, and the callback still gets
        // the raw reply.
        MonoSinglton<NetManager>.Instance.SendServerMessage("/test/v1/user/backpack/get", requestStringData, (sc) =>
        {
            backpack_sc backpack_Sc = backpack_sc.CreateFromJSON(sc);
            MonoSinglton<NetManager>.Instance.ProcessSC(backpack_Sc, backpack_Sc.stat, backpack_Sc.code, backpack_Sc.msg,
                (a) =>
                {
                    PlayerData.Instance.UpdateBackpack(backpack_Sc);
                }, (failMes) =>
                {
                   
                });
            scCallBack?.Invoke(sc);
        }, -1);
    }
    /// <summary>
    /// 获取健康游戏时长系统数据
    /// </summary>
    public static void PlayDayLimit_cs(Action<int> scCallBack = null)
    {
        onlinelimit_cs onlinelimit_Cs = new onlinelimit_cs();
        string requestStringData = onlinelimit_Cs.SaveToString();
        MonoSinglton<NetManager>.Instance.SendServerMessage("/v1/resource/indulge", requestStringData, (sc) =>
        {
            // This reply is parsed directly without ProcessSC, and the callback receives
            // data.is_indulge.
            onlinelimit_sc onlinelimit_Sc = Protocol.onlinelimit_sc.CreateFromJSON(sc);

            scCallBack?.Invoke(onlinelimit_Sc.data.is_indulge);
        }, -1);
    }

    // 喂食升级相关
    public static void PetAttribute_cs(int pet_id,int petResource_id, int action_num, bool isUpStage = false, Action<int, petattribute_sc_Data> scCallBack = null)
    {
        // action_type is 2 when isUpStage is set and 1 otherwise. petResource_id is not sent and
        // is used only in the failure log.
        petattribute_cs petattribute_cs = new petattribute_cs
        {
            stu_id = GameConfig.stu_id,
            pet_id = pet_id,
            action_type = isUpStage ? 2 : 1,
            action_num = action_num
        };
        string requestStringData = petattribute_cs.SaveToString();
        MonoSinglton<NetManager>.Instance.SendServerMessage("/v1/pet/attribute", requestStringData, (sc) =>
        {
            petattribute_sc petattribute_Sc = petattribute_sc.CreateFromJSON(sc);
            MonoSinglton<NetManager>.Instance.ProcessSC(petattribute_Sc, petattribute_Sc.stat, petattribute_Sc.code, petattribute_Sc.msg,
                (a) =>
                {
                    // value tells the caller the outcome. It is 1 when the server reports
                    // is_upgrade == 1, in which case PetLevelUP is also sent with the data. It is
                    // 2 for a stage-up that did not level up, and 0 for a plain feed. Because the
                    // level-up test runs first, isUpStage true with is_upgrade 1 gives 1, and no
                    // evolution log is sent.
                    int value = 0;
                    if (petattribute_Sc.data.is_upgrade == 1) // 升级
                    {
                        EventManager.instance.SendEvent(GameEvent.PetLevelUP, new List<object> { petattribute_Sc.data });
                        value = 1;
                    }
                    else if (isUpStage)// 进阶
                    {
                        value = 2;

                        LogInfo chick_log = new LogInfo();
                        chick_log.eventtype = "pet_click_evolution";
                        chick_log.pet_id = pet_id;
                        chick_log.result = 0;
                        MonoSinglton<LogManager>.Instance.SendPetLog(LogManager.LogType.LogType_Click,chick_log);
                    }
                    
                    scCallBack?.Invoke(value, petattribute_Sc.data);
                }, (failMes) =>
                {
                    TipsPanel.Instance.ShowTips(petattribute_Sc.msg, 1);
                    // On failure, the evolution click is logged only for stage-up requests, and
                    // this entry adds petResource_id. Every failure then reports -1 with null
                    // data.
                    if (isUpStage)
                    {
                        LogInfo chick_log = new LogInfo();
                        chick_log.eventtype = "pet_click_evolution";
                        chick_log.pet_id = pet_id;
                        chick_log.resources_id = petResource_id;
                        chick_log.result = 1;
                        MonoSinglton<LogManager>.Instance.SendPetLog(LogManager.LogType.LogType_Click,chick_log);
                    }
                    scCallBack?.Invoke(-1, null);
                });
        }, -1);
    }

    /// <summary>
    /// 宠物展示
    /// </summary>
    public static void PetShow_cs(int pet_id)
    {
        petshow_cs petshow_Cs = new petshow_cs
        {
            stu_id = GameConfig.stu_id,//学生id
            pet_id = pet_id,
            status = 1,//0-取消展示；1-展示
        };
        string requestStringData = petshow_Cs.SaveToString();
        MonoSinglton<NetManager>.Instance.SendServerMessage("/v1/pet/show", requestStringData, (sc) =>
        {
            petshow_sc petshow_Sc = petshow_sc.CreateFromJSON(sc);
            // The success tip is shown only once ProcessSC has accepted the reply.
            MonoSinglton<NetManager>.Instance.ProcessSC(petshow_Sc, petshow_Sc.stat, petshow_Sc.code, petshow_Sc.msg, (a) =>
            {
                TipsPanel.Instance.ShowTips("展示成功", 1);
                // The backpack is reloaded without a callback, so PlayerData reflects the server's
                // state after the pet is shown.
                Backpack_cs(null);
            });
        }, -1);
    }

    //装扮
    public static void AttributeEquip_cs(int pet_id,List<ResourceInfo> resourceInfos)
    {
        attributeequip_cs attributeequip_Cs = new attributeequip_cs
        {
            pet_id = pet_id,
            resource_info = resourceInfos
        };
        string requestStringData = attributeequip_Cs.SaveToString();
        MonoSinglton<NetManager>.Instance.SendServerMessage("/v1/attribute/equip", requestStringData, (sc) =>
        {
            attributeequip_sc attributeequip_Sc = attributeequip_sc.CreateFromJSON(sc);
            // No failure handler is passed. RefreshShopList fires from the backpack callback,
            // which runs whether or not that backpack read succeeds.
            MonoSinglton<NetManager>.Instance.ProcessSC(attributeequip_Sc, attributeequip_Sc.stat, attributeequip_Sc.code, attributeequip_Sc.msg,
                (a) =>
                {
                    TipsPanel.Instance.ShowTips("装扮保存成功", 1);
                    Backpack_cs((success) =>
                    {
                        EventManager.instance.SendEvent(GameEvent.RefreshShopList);//刷新新手商城页面
                    });
                }, null);
        }, -1);
    }

    /// <summary>
    /// 获取新手引导
    /// </summary>
    public static void Onboardingget_cs()
    {
        onboardingget_cs onboardingget_Cs = new onboardingget_cs()
        {
            stu_id = GameConfig.stu_id
        };
        string requestStringData = onboardingget_Cs.SaveToString();
        MonoSinglton<NetManager>.Instance.SendServerMessage("/v1/user/onboarding/get", requestStringData, (sc) =>
        {
            // The whole guide list is replaced by the server's unfinished_onboardings without
            // going through ProcessSC. Tips are then cleared, and RefreshGuideData notifies
            // listeners.
            GuideDataManager.guideList = Protocol.onboardingget_sc.CreateFromJSON(sc).data.unfinished_onboardings;
            GuideManager.Instance.ClearTips();
            EventManager.instance.SendEvent(GameEvent.RefreshGuideData);
        }, -1);
    }

    /// <summary>
    /// 新手引导完成上报
    /// </summary>
    /// <param name="id">传入的id值，一次上报多个</param>
    public static void Onboardingreport_cs(params int[] id)
    {
        onboardingreport_cs onboardingreport_Cs = new onboardingreport_cs();
        onboardingreport_Cs.stu_id = GameConfig.stu_id;
        onboardingreport_Cs.onboarding_steps = new System.Collections.Generic.List<int>();
        // Only ids still present in GuideDataManager.guideList are kept, so that list must already
        // have been filled by Onboardingget_cs. For example, with guideList {3, 5}, calling with
        // (3, 4, 5) sends [3, 5], while calling with (4) sends nothing and returns early.
        for (int i = 0; i < id.Length; i++)
        {
            if (GuideDataManager.guideList.Contains(id[i]))
            {
                onboardingreport_Cs.onboarding_steps.Add(id[i]);
            }

        }
        if (onboardingreport_Cs.onboarding_steps.Count == 0)
        {
            return;
        }
        string requestStringData = onboardingreport_Cs.SaveToString();
        MonoSinglton<NetManager>.Instance.SendServerMessage("/v1/user/onboarding/report", requestStringData, (sc) =>
        {
            // After the report, the guide list is fetched again and replaced with the server's
            // current unfinished steps.
            Onboardingget_cs();
        }, -1);
    }
}
