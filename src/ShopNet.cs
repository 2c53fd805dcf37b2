/*
 * Sends the shop and equipment requests for the current student to the server and turns each JSON
 * reply into player-data updates and UI refresh events. Each method builds a request object,
 * serializes it, logs it and posts it through NetManager to its endpoint, and the reply arrives in
 * a callback. Except for the shop list, replies go through ProcessSC, whose success callback does
 * the follow-up work. Purchases and gear removal reload the backpack first and raise their refresh
 * events only inside the backpack callback.
 */
using Protocol;
using UnityEngine;
using UnityEngine.UI;

public static class ShopNet
{
    public static void MallsList_cs()
    {
        mallslist_cs mallslist_Cs = new mallslist_cs
        {
            stu_id = GameConfig.stu_id
        };
        string csjson = mallslist_Cs.SaveToString();
        UnityEngine.Debug.Log("商品列表 cs " + csjson);
        // The list reply goes to PlayerData without passing through ProcessSC, so its stat and
        // code fields are not checked here.
        MonoSinglton<NetManager>.Instance.SendServerMessage("/v1/malls/list", csjson, (sc) =>
        {
            mallslist_sc mallslist_Sc = mallslist_sc.CreateFromJSON(sc);
            PlayerData.Instance.UpdateShopList(mallslist_Sc);
        });
    }

    public static void PersonalBuy_cs(int resource_id)
    {
        personalbuy_cs personalbuy_Cs = new personalbuy_cs
        {
            stu_id = GameConfig.stu_id,
            resource_id = resource_id
        };
        string csjson = personalbuy_Cs.SaveToString();
        UnityEngine.Debug.Log("购买商品 cs " + csjson);
        MonoSinglton<NetManager>.Instance.SendServerMessage("/v1/malls/personal/buy", csjson, (sc) =>
        {
            personalinfo_sc personalinfo_Sc = personalinfo_sc.CreateFromJSON(sc);
            MonoSinglton<NetManager>.Instance.ProcessSC<personalinfo_sc>(personalinfo_Sc, personalinfo_Sc.stat, personalinfo_Sc.code, personalinfo_Sc.msg, (a) =>
            {
                // Shop data and events are applied only once the backpack reload calls back; its
                // success flag is not checked, so they follow either way.
                PetCultivateNet.Backpack_cs((success) =>
                {
                    // A purchase returns the same personal info payload as PersonalInfo_cs, so
                    // both methods refresh shop data the same way.
                    PlayerData.Instance.RefreshShopData(personalinfo_Sc.data);
                    EventManager.instance.SendEvent(GameEvent.RefreshPanelBtnStatus, null);
                    EventManager.instance.SendEvent(GameEvent.RefreshShopInfo, null);
                    EventManager.instance.SendEvent(GameEvent.RefreshShopList, null);
                });
            }, null);
        });
    }

    public static void PersonalInfo_cs()
    {
        personalinfo_cs personalinfo_Cs = new personalinfo_cs
        {
            stu_id = GameConfig.stu_id
        };
        string csjson = personalinfo_Cs.SaveToString();
        UnityEngine.Debug.Log("用户个人信息 cs " + csjson);
        MonoSinglton<NetManager>.Instance.SendServerMessage("/v1/malls/personal/info", csjson, (sc) =>
        {
            personalinfo_sc personalinfo_Sc = personalinfo_sc.CreateFromJSON(sc);
            MonoSinglton<NetManager>.Instance.ProcessSC<personalinfo_sc>(personalinfo_Sc, personalinfo_Sc.stat, personalinfo_Sc.code, personalinfo_Sc.msg, (a) =>
            {
                PlayerData.Instance.RefreshShopData(personalinfo_Sc.data);
                EventManager.instance.SendEvent(GameEvent.RefreshShopInfo, null);
            }, null);
        });
    }

    /// <summary>
    /// Calls the unload endpoint to take gear off a pet.
    /// </summary>
    public static void UnloadEquip_cs(int pet_id, int equip_type)
    {
        equipunload_cs equipunload_Cs = new equipunload_cs
        {
            pet_id = pet_id,
            equip_type = equip_type
        };
        string csjson = equipunload_Cs.SaveToString();
        UnityEngine.Debug.Log("卸载精灵装备 cs " + csjson);
        MonoSinglton<NetManager>.Instance.SendServerMessage("/v1/equip/unload", csjson, (sc) =>
        {
            statuschange_sc statuschange_Sc = statuschange_sc.CreateFromJSON(sc);
            MonoSinglton<NetManager>.Instance.ProcessSC<statuschange_sc>(statuschange_Sc, statuschange_Sc.stat, statuschange_Sc.code, statuschange_Sc.msg, (b) =>
            {
                // Only the button status and shop list events are raised here; the shop data
                // itself is not refreshed.
                PetCultivateNet.Backpack_cs((success) =>
                {
                    EventManager.instance.SendEvent(GameEvent.RefreshPanelBtnStatus, null);
                    EventManager.instance.SendEvent(GameEvent.RefreshShopList, null);
                });
            }, null);
        });
    }
}
