/*
 * Static helpers that build request objects, serialize them, send them through NetManager and
 * handle the reply with ProcessSC. The backpack call reports status changes for the current
 * student; in ProcessSC's callback it updates PlayerData and calls the optional callback. The
 * version call only logs the returned values.
 */
using System.Collections.Generic;
using Protocol;
using UnityEngine;

public static class CommonNet
{
    //刷新背包接口
    public static void changeBackPackStatus_cs(int pet_id, int egg_id, int dress_resource_id, System.Action<string> successcCallback = null)
    {
        statuschange_cs cs = new statuschange_cs();

        cs.stu_id = GameConfig.stu_id;
        // Only ids greater than zero are sent; a zero or negative id leaves that list unset, so
        // one call can report any mix of dress, pet and egg.
        if (dress_resource_id > 0)
        {
            cs.dress_resource_ids = new List<int>();
            cs.dress_resource_ids.Add(dress_resource_id);
        }

        if (pet_id > 0)
        {
            cs.pet_ids = new List<int>();
            cs.pet_ids.Add(pet_id);
        }

        if (egg_id > 0)
        {
            cs.egg_ids = new List<int>();
            cs.egg_ids.Add(egg_id);
        }

        string data = cs.SaveToString();
        Debug.Log("刷新 新->旧 cs " + data);

        MonoSinglton<NetManager>.Instance.SendServerMessage("/v1/user/backpack/status/change", data, (sc =>
        {
            statuschange_sc _sc = statuschange_sc.CreateFromJSON(sc);
            MonoSinglton<NetManager>.Instance.ProcessSC(_sc, _sc.stat, _sc.code, _sc.msg, (scData) =>
            {
                // The same raw ids, including any zeros, are passed to RefreshState.
                PlayerData.Instance.RefreshState(pet_id, egg_id, dress_resource_id);
                successcCallback?.Invoke("更新成功");
            });
        }));;
    }
    
    /// <summary>
    /// 获取新版本数据
    /// </summary>
    public static void VersionGet_cs()
    {
        var curJsonContent = new versionget_cs()
        {
            from = "UNITY_STANDALONE"
        };
        var data = curJsonContent.SaveToString();
        Debug.Log("获取数据版本号 cs " + data);
        MonoSinglton<NetManager>.Instance.SendServerMessage("http://mock-api.example/mock/3284/v1/version/get", data, (sc =>
        {
            versionget_sc _sc = versionget_sc.CreateFromJSON(sc);
            // Stat and code are cast to int here, unlike in the backpack request.
            MonoSinglton<NetManager>.Instance.ProcessSC(_sc, (int)_sc.stat,(int)_sc.code, _sc.msg, (scData) =>
            {
                //刷新数据
                HotUpdate.Tools.DebugLogger.LogError("版本 "+_sc.data.cdn +"\r\n"+ _sc.data.version);
            });
        }));;
    }
}
