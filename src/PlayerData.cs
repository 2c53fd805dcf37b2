/*
 * Keeps the player's backpack, shop list and server resource list in one lazily created shared
 * object. Server replies replace or patch these lists through the Update and Refresh methods,
 * which then raise refresh events for the UI. Lookups are linear scans that match on pet, egg or
 * resource IDs, or on the config table's resource type. Most readers expect UpdateBackpack to have
 * run first, since several of them loop over the lists without a null check.
 */
using Protocol;
using StaticConfig;
using System.Collections.Generic;
using HotUpdate.Tools;
using UnityEngine;

public class PlayerData
{
    private static PlayerData _instance;

    public List<PropBackpack>   prop_backpack;
    public List<PetBackpack>    pet_backpack;
    public List<EggBackpack>    egg_backpack;   //蛋背包
    public List<Datum>          shopList;       //商城商品列表
    /// <summary>
    /// Set only by UpdateResource and read by GetPetEquipUrlWithEquipId.
    /// </summary>
    public resource_sc_Data_List    resource_info_list;   //所有资源信息
    public int                  allow_buy_time; //价格浮动次数

    /// <summary>
    /// Copied from the backpack reply in UpdateBackpack and exposed read-only through hatch_limit.
    /// </summary>
    private bool _hatch_limit;  //孵蛋次数用没用完

    /// <summary>
    /// Created on first access and shared by every caller; this class never clears it.
    /// </summary>
    public static PlayerData Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PlayerData();
            }

            return _instance;
        }
    }

    public bool hatch_limit
    {
        get
        {
            return _hatch_limit;
        }
    }

    //根据配置表枚举搜索背包，取出对应数量
    public int GetResCountByType(Unity_ResourcesType unity_ResourcesType)
    {
        // Returns the count of the first backpack entry whose config type matches. An entry with
        // no config row is logged and skipped, and a null or empty backpack gives 0.
        if (prop_backpack != null )
        {
            if (prop_backpack.Count > 0)
            {
                foreach (var item in prop_backpack)
                {
                    ResourcesConfCfg data = ResourcesConfCfg.GetData(item.resource_id);
                    if (data == null)
                    {
                        DebugLogger.LogError($"道具背包数据错误 resource_id = {item.resource_id}");

                    }
                    else
                    {
                        if (data.Unity_ResourcesType == unity_ResourcesType)
                        {
                            return item.count;
                        }
                    }
                }
            }
        }
        return 0;
    }
    
    
    //根据配置表枚举搜索背包，取出对应数量
    public void RefreshResCountByType(Unity_ResourcesType unity_ResourcesType , int count)
    {

        // Unlike the getter above, this has no early return, so every entry of the matching type
        // gets the new count. A null or empty backpack is only logged.
        if (prop_backpack != null && prop_backpack.Count > 0)
        {
            foreach (var item in prop_backpack)
            {
                ResourcesConfCfg data = ResourcesConfCfg.GetData(item.resource_id);
                if (data == null)
                {
                    DebugLogger.LogError($"道具背包数据错误 resource_id = {item.resource_id}");

                }
                else
                {
                    if (data.Unity_ResourcesType == unity_ResourcesType)
                    {
                        item.count = count;
                    }
                }
            }
        }
        else
        {
            DebugLogger.LogError($"GetResourcesIDCount prop_backpack == null || prop_backpack.Count < 1");
        }
    }

    /// <summary>
    /// Each list is handled on its own: only entries whose ID equals the matching argument have
    /// is_new cleared. An ID no entry uses leaves that list untouched.
    /// </summary>
    public void RefreshState(int pet_id, int egg_id, int dress_resource_id)
    {
        if (prop_backpack != null)
        {
            foreach (var item in prop_backpack)
            {
                if (item.resource_id == dress_resource_id)
                {
                    item.is_new = false;
                }
            }
        }

        if (pet_backpack != null)
        {
            foreach (var item in pet_backpack)
            {
                if (item.pet_id == pet_id)
                {
                    item.is_new = false;
                }
            }
        }

        if (egg_backpack != null)
        {
            foreach (var item in egg_backpack)
            {
                if (item.egg_id == egg_id)
                {
                    item.is_new = false;
                }
            }
        }
        
    }
    
    //刷新商店数据
    public void RefreshShopData(personalinfo_sc_Data data)
    {
        allow_buy_time = data.allow_buy_time;
        // The shop reply's price is written into the backpack as the StudyCoin count, through the
        // type-based setter above.
        RefreshResCountByType(Unity_ResourcesType.StudyCoin, data.price);
    }
    
    public bool isInProBackPack(int resource_id)
    {
        // Expects prop_backpack to have been set by UpdateBackpack, because the loop reads it
        // directly.
        foreach (var item in prop_backpack)
        {
            if (item.resource_id == resource_id)
                return true;
        }
        return false;
    }

    /// <summary>
    /// 精灵是否在使用中
    /// </summary>
    public enum PetIsShow
    {
        /// <summary>
        /// The values match the server's integer is_show field, which is read through
        /// ConversionPetIsShow.
        /// </summary>
        NotInShow   = 0,    //false
        InShow      = 1,    //true
    }
    
    /// <summary>
    /// 精灵是是否是新的
    /// </summary>
    public enum PetStatus
    {
        New         =    0,  
        Old         =    1,     
    }

    public static PetIsShow ConversionPetIsShow(int is_show)
    {
        // A plain cast with no range check: an input such as 2 gives a value equal to neither
        // member, so comparisons with InShow treat it as not shown.
        return (PetIsShow)is_show;
    }
    
    public static PetStatus ConversionPetStatus(int status)
    {
        return (PetStatus)status;
    }

    /// <summary>
    /// 根据精灵ID获取精灵背包信息
    /// </summary>
    public PetBackpack GetPetWithPetId(int pet_id,out bool exist)
    {
        exist = false;
        // exist is true exactly when a non-null entry is returned, and the first entry with that
        // pet_id wins.
        foreach (var item in pet_backpack)
        {
            if (item.pet_id == pet_id)
            {
                exist = true;
                return item;
            }
        }

        return null;

    }
    
    /// <summary>
    /// 根据精灵ID和部位，获取精灵展示枝装备的资源信息
    /// </summary>
    public int GetPetShowEquipIdWithPetId(int pet_id,int dress_type)
    {
        // Only equipment marked shown (is_show 1) in the given slot counts. 0 means nothing is
        // shown in that slot.
        foreach (var item in pet_backpack)
        {
            if (item.pet_id == pet_id)
            {
                //这个精灵
                foreach (var eqInfo in item.eq_info)
                {
                    if (eqInfo.is_show == 1 && eqInfo.dress_type == dress_type)
                    {
                        return eqInfo.resource_id;
                    }
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// 根据服务器的资源列表和装备id，获取装备的预制体资源
    /// </summary>
    public string GetPetEquipUrlWithEquipId(int resource_id , bool equipIconPath = false)
    {

        // The extra JSON of each resource is parsed on every call until one has the requested id.
        // The flag chooses between the icon path and the prefab path, and null means no resource
        // has that id. Requires UpdateResource to have run.
        foreach (var item in resource_info_list.resource_info)
        {
            resource_sc_Detail detail = resource_sc_Detail.CreateFromJSON(item.extra);
            if (detail != null && detail.id == resource_id)
            {
                if (equipIconPath)
                {
                    return detail.unity_equipment_iconPath;

                }

                return detail.unity_equipment_prefabPath;
            }
        }

        return null;
    }

    /// <summary>
    /// 根据资源ID获取精灵背包信息
    /// </summary>
    public PetBackpack GetPetInPetpackWithResId(int resource_id , out bool exist)
    {
        exist = false;
        // Matches on resource_id, not pet_id, so this finds the entry for one specific stage
        // resource.
        foreach (var item in pet_backpack)
        {
            if (item.resource_id == resource_id)
            {
                exist = true;
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// 获取当前正在展示的精灵
    /// </summary>
    public PetBackpack GetInUsePet()
    {
        if (pet_backpack == null)
        {
            return null;
        }
        // The first entry marked shown wins. RefreshShowPet marks only entries with the chosen
        // pet_id as shown.
        foreach (var item in pet_backpack)
        {
            if (ConversionPetIsShow(item.is_show) == PetIsShow.InShow) {
                return item;
            }
        }
        
        // Reached when the list is loaded but no entry is marked shown.
        DebugLogger.LogError("数据错误，没用展示中的精灵");
        return null;
    }
    
    /// <summary>
    /// 这个精灵显示状态
    /// </summary>
    public bool IsInUsePetID(int petID)
    {
        PetBackpack curPetBackpack = Instance.GetInUsePet();
        // False when no pet is shown, or when the shown pet has a different ID.
        return curPetBackpack != null && curPetBackpack.pet_id == petID && curPetBackpack.is_show == (int)PetIsShow.InShow;
    }



    /// <summary>
    /// 返回是否是新的精灵
    /// </summary>
    public bool isNewPetId(int petId)
    {
        // Reads through the shared Instance rather than this object, and returns false for an
        // unknown ID.
        foreach (var petBackpack in Instance.pet_backpack)
        {
            if (petBackpack.pet_id == petId)
                return petBackpack.is_new;
        }

        return false;
    }
    
    //这个蛋是不是新的
    public bool isNewEggId(int eggId)
    {
        foreach (var eggBackpack in Instance.egg_backpack)
        {
            if (eggBackpack.egg_id == eggId)
                return eggBackpack.is_new;
        }

        return false;
    }
    
    /// <summary>
    /// 添加精灵到背包
    /// </summary>
    public void AddPet<T>(T petBackpack)
    {
        // The argument is converted into a PetBackpack by NetManager.ConvertType and appended;
        // pet_backpack must already exist.
        PetBackpack curPetBackpack = NetManager.ConvertType<T, PetBackpack>(petBackpack);
        pet_backpack.Add(curPetBackpack);
    }

    public void RefreshPetData(int petID, petattribute_sc_Data data)
    {
        foreach (var item in pet_backpack)
        {
            // Only the first pet with that ID gets the new stage, level and exp; an unknown ID is
            // ignored without a log.
            if (item.pet_id == petID)
            {
                item.stage_level = data.stage_level;
                item.level = data.level;
                item.exp = data.exp;
                return;
            }
        }
    }

    /// <summary>
    /// 将资源ID转换成精灵ID
    /// </summary>
    public int ResourcesID2PetID(int resourcesID, ResourcesConfCfg dataConfig)
    {
        // Two passes. First, an exact match on the owned resource. Then each stage resource of the
        // config line is matched in list order. Example: resourcesID 1002 is not owned, and the
        // stage list is [1001, 1002, 1003]; a pet owning 1003 is found on the third stage, and its
        // pet_id is returned. 0 means neither pass matched.
        foreach (var item in pet_backpack)
        {
            if (item.resource_id == resourcesID)
            {
                return item.pet_id;
            }
        }
        
        //没内容了通过阶数查找
        if (dataConfig == null)
        {
            return 0;
        }

        foreach (var stageId in dataConfig.Unity_stageIDList)
        {
            foreach (var item in pet_backpack)
            {
                if (item.resource_id == stageId)
                {
                    return item.pet_id;
                }
            }
            DebugLogger.LogError($"找到精灵,通过阶数查找 resourcesID={resourcesID}");

        }
        
        DebugLogger.LogError($"未找到精灵 resourcesID={resourcesID}");


        return 0;

    }
    
    
    /// <summary>
    /// 刷新显示状态
    /// </summary>
    public void RefreshShowPet(int petID)
    {
        
        foreach (var item in pet_backpack)
        {
            // Every entry is rewritten, so earlier flags never survive. For example, with pets 4
            // and 9 and petID 9, pet 4 becomes NotInShow and pet 9 becomes InShow; an unknown
            // petID hides all pets.
            item.is_show = item.pet_id == petID ? (int)PetIsShow.InShow : (int)PetIsShow.NotInShow;
        }

    }

    /// <summary>
    /// 这个精灵是否装备了某个装备
    /// </summary>
    public bool isInPetBackPack(PetBackpack curPetBackpack , int prop_backpack_resouceId)
    {
        bool value = false;
        // True only if the equipment is both present on the pet and marked shown.
        foreach (var item in curPetBackpack.eq_info)
        {
            if (item.resource_id == prop_backpack_resouceId&&item.is_show ==1)
            {
                value = true;
                break;
            }
        }
        return value;
    }

    public bool IsInUseStageID(ResourcesConfCfg curConfCfg)
    {
        var petBackpack = Instance.GetInUsePet();
        if (petBackpack == null)
        {
            return false;
        }

        // stage_level is used as a zero-based index into the stage list, and the count check keeps
        // it in bounds. Example: at stage_level 2 with three stages, the result is true when the
        // third stage ID equals the pet's resource_id.
        return curConfCfg.Unity_stageIDList.Count > petBackpack.stage_level &&
               curConfCfg.Unity_stageIDList[petBackpack.stage_level] == petBackpack.resource_id;
    }

    /// <summary>
    /// 获取对应精灵装备
    /// </summary>
    public List<EqInfo> playerDefaEquipments(int petId)
    {
        foreach (var petBackpack in pet_backpack)
        {
            if (petBackpack.pet_id == petId)
            {
                // Returns the pet's own eq_info list, so changes made by the caller change the
                // stored backpack.
                return petBackpack.eq_info;
            }
        }
        DebugLogger.LogError($"玩家一个精灵都没！？无法获取默认装扮 {petId}");
        return null;
    }

    /// <summary>
    /// 是否已经包含这个部位的装备
    /// </summary>
    public bool isContainsEquipInPetBackPack(PetBackpack curPetBackpack, Unity_ResourcesType resourcesType)
    {
        // Counts any equipment of that type, whether shown or not; entries with no config row are
        // skipped.
        foreach (var eq in curPetBackpack.eq_info)
        {
            var data = ResourcesConfCfg.GetData(eq.resource_id);
            if (data != null)
            {
                
                if (data.Unity_ResourcesType == resourcesType)
                {
                    return true;
                }
            }
        }
        return false;
    }
    
    //根据资源ID寻找背包中对应数量
    public int GetResourcesIDCount(int resource_id)
    {
        int cnt = 0;
        // Logs and returns 0 for a null or empty backpack; a resource the player does not hold
        // also gives 0.
        if (prop_backpack == null || prop_backpack.Count < 1)
        {
            DebugLogger.LogError($"GetResourcesIDCount prop_backpack == null || prop_backpack.Count < 1");

            return cnt;
        }

        foreach (var prop in prop_backpack)
        {
            if (prop.resource_id == resource_id)
            {
                return prop.count;
            }
        }


        return cnt;
    }

    public void UpdateBackpack(backpack_sc data)
    {
        // The lists are taken from the reply as they are. They are assigned before the events are
        // sent, so panels handling Refresh_Backpack or RefreshEggPanel read the new data.
        prop_backpack = data.data.prop_backpack;
        pet_backpack = data.data.pet_backpack;
        egg_backpack = data.data.egg_backpack;
        _hatch_limit = data.data.hatch_limit;
        
        EventManager.instance.SendEvent(GameEvent.Refresh_Backpack, null);
        EventManager.instance.SendEvent(GameEvent.RefreshEggPanel, null);

    }
    
    public void UpdateShopList(mallslist_sc data)
    {
        // A new list is built on every call, flattening all categories into one. For example,
        // categories of 3 and 4 items give 7 entries.
        shopList = new List<Datum>();
        for (int i = 0; i < data.data.list.Count; i++)
        {
            shopList.AddRange(data.data.list[i].data);
        }
        EventManager.instance.SendEvent(GameEvent.RefreshShopList, null);
    }

    /// <summary>
    /// 更新蛋的状态
    /// </summary>
    public void UpdateEggState(ballsincubate_sc data)
    {
        if (egg_backpack == null ||egg_backpack.Count <1)
        {
            DebugLogger.LogError($"更新蛋状态出错，egg_backpack == {egg_backpack} || egg_backpack.Count < 1");
            return;
        }

        // Only the first egg whose egg_id equals the reply's ball_id is updated. The panel event
        // is sent only on a match; no match is logged.
        for (int i = 0; i < egg_backpack.Count; i++)
        {
            EggBackpack eggBackpack = egg_backpack[i];
            if (eggBackpack.egg_id == data.data.ball_id)
            {
                eggBackpack.status = data.data.status;
                eggBackpack.hatch_start_time_format = data.data.hatch_start_time_format;
                eggBackpack.hatch_end_time_format = data.data.hatch_end_time_format;
                eggBackpack.modify_time_format = data.data.modify_time_format;
                eggBackpack.hatch_hour = data.data.hatch_hour;
                eggBackpack.hatch_title = data.data.hatch_title;
                eggBackpack.hatch_condition_day = data.data.hatch_condition_day;
                eggBackpack.hatch_day = data.data.hatch_day;
                
                //更新孵蛋面板
                EventManager.instance.SendEvent(GameEvent.RefreshEggPanel, null);
                return;
            }
        }
        DebugLogger.LogError($"更新蛋状态出错，玩家蛋背包没找到 {data.data.ball_id}");
    }
    
    /// <summary>
    /// 更新蛋的状态
    /// </summary>
    public void UpdateEggState(ballsaccelerated_sc data)
    {
        if (egg_backpack == null ||egg_backpack.Count <1)
        {
            DebugLogger.LogError($"更新蛋状态出错，egg_backpack == {egg_backpack} || egg_backpack.Count < 1");
            return;
        }

        // Copies the same fields as the incubation overload, here from the acceleration reply.
        for (int i = 0; i < egg_backpack.Count; i++)
        {
            EggBackpack eggBackpack = egg_backpack[i];
            if (eggBackpack.egg_id == data.data.ball_id)
            {
                eggBackpack.status = data.data.status;
                eggBackpack.hatch_start_time_format = data.data.hatch_start_time_format;
                eggBackpack.hatch_end_time_format = data.data.hatch_end_time_format;
                eggBackpack.modify_time_format = data.data.modify_time_format;
                eggBackpack.hatch_hour = data.data.hatch_hour;
                eggBackpack.hatch_title = data.data.hatch_title;
                eggBackpack.hatch_condition_day = data.data.hatch_condition_day;
                eggBackpack.hatch_day = data.data.hatch_day;
                
                //更新孵蛋面板
                EventManager.instance.SendEvent(GameEvent.RefreshEggPanel, null);
                return;
            }
        }
        DebugLogger.LogError($"更新蛋状态出错，玩家背包没找到蛋 {data.data.ball_id}");
    }

    public void UpdateResource(resource_sc_Data_List resource_info)
    {
        resource_info_list =  resource_info;
    }

    /// <summary>
    /// 根据资源信息获取需要的图标和预制体资源路径
    /// </summary>
    public Dictionary<string,string> resourceDownDict(List<resource_sc_Data> resource_info)
    {
        // Icon paths are keyed "icon_" plus the id, and prefab paths by the bare id. For example,
        // id 305 gives "icon_305" and "305". Dictionary.Add throws on a repeated key, so each id
        // may appear only once in the input.
        Dictionary<string,string> vaildDict = new Dictionary<string, string>();

        //检测需要，需要的资源～
        foreach (var resource in resource_info)
        {
            if (resource.extra == null)
            {
                continue;
            }

            resource_sc_Detail detail = resource_sc_Detail.CreateFromJSON(resource.extra);
            // Entries whose JSON yields no detail, or an id of 0, are left out of the result.
            if (detail == null || detail.id == 0)
            {
                continue;
            }
            
            if (detail.unity_equipment_iconPath!= null && detail.unity_equipment_iconPath.Length > 0)
            {
                vaildDict.Add($"icon_{detail.id}", detail.unity_equipment_iconPath);
            }
            
            if (detail.unity_equipment_prefabPath!= null && detail.unity_equipment_prefabPath.Length > 0)
            {

                vaildDict.Add($"{detail.id}", detail.unity_equipment_prefabPath);
            }
        }

        return vaildDict;
    }

    /// <summary>
    /// 是否有蛋
    /// </summary>
    public bool haveEgg
    {
        get
        {
            // True as soon as any egg is held, whatever its state.
            return egg_backpack != null && egg_backpack.Count > 0;
        }
    }

    /// <summary>
    /// 是否有蛋能够儿孵化
    /// </summary>
    public bool eggsToBeHatched
    {
        get
        {
            if (egg_backpack != null &&egg_backpack.Count > 0)
            {
                foreach (var eggBackpack in egg_backpack)
                {
                    // Status 1 (EggState.egg) marks an egg that is not yet incubating.
                    if (ConversionEggState(eggBackpack.status) == EggState.egg)
                        return true;
                }
            }

            return false;
        }
    }
    
    /// <summary>
    /// 有鸡蛋孵化中
    /// </summary>
    public bool eggsIng
    {
        get
        {
            if (egg_backpack != null &&egg_backpack.Count > 0)
            {
                foreach (var eggBackpack in egg_backpack)
                {
                    if (ConversionEggState(eggBackpack.status) == EggState.ing)
                        return true;
                }
            }

            return false;
        }
    }
    
    /// <summary>
    /// 有蛋需要破壳
    /// </summary>
    public bool eggWaitBreak
    {
        get
        {
            if (egg_backpack != null &&egg_backpack.Count > 0)
            {
                foreach (var eggBackpack in egg_backpack)
                {
                    if (ConversionEggState(eggBackpack.status) == EggState.Hatchable)
                        return true;
                }
            }

            return false;
        }
    }
    
    /// <summary>
    /// 蛋状态
    /// </summary>
    public enum EggState
    {
        /// <summary>
        /// 蛋
        /// </summary>
        egg =   1,
        
        /// <summary>
        /// 孵蛋中
        /// </summary>
        ing,

        /// <summary>
        /// 可孵化
        /// </summary>
        Hatchable
    }

    /// <summary>
    /// 枚举转换
    /// </summary>
    public static EggState ConversionEggState(int status)
    {
        // Maps status 1 to egg, 2 to ing and 3 to Hatchable; 0 or any other number casts to a
        // value matching none of the egg checks.
        return (EggState) status;
    }

    /// <summary>
    /// 删除背包中的蛋
    /// </summary>
    public void DeleteEgg(int egg_id)
    {
        if (egg_backpack == null || egg_backpack.Count == 0)
        {
            return;
        }
        
        // Removes only the first egg with that ID. The panel event is sent only when something was
        // removed.
        for (int i = 0; i < egg_backpack.Count; i++)
        {
            if (egg_backpack[i].egg_id == egg_id)
            {
                egg_backpack.RemoveAt(i);
                EventManager.instance.SendEvent(GameEvent.RefreshEggPanel, null);
                return;
            }
           
        }
        
    }
}
