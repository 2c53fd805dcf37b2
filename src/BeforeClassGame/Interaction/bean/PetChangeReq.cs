/*
 * Request and response shapes for exchanging pet assets in a live class, plus the RewordInfo
 * reward entry shared with the compensation response. Each type converts to and from JSON with
 * JsonUtility by field name. The response carries code, stat and msg around a data object holding
 * a single success flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BeforeClassGame.Interaction.bean
{
    /// <summary>
    /// 直播课宠物资产兑换请求
    /// </summary>
    [System.Serializable]
    public class PetChangeReq
    {
        public int stuId;
        public int classId;
        public int planId;
        public int bizId;
        /// <summary>
        /// Reward entries sent with the request, in the same resourceId, num and idx form used by
        /// the compensation response.
        /// </summary>
        public List<RewordInfo> rewordInfos;
        public int index;

        public static PetChangeReq CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<PetChangeReq>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    /// <summary>
    /// 直播课宠物资产兑换响应
    /// </summary>
    [System.Serializable]
    public class PetChangeResp
    {
        public int code;
        public int stat;
        public string msg;
        public PetChangeData data;

        public static PetChangeResp CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<PetChangeResp>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    /// <summary>
    /// 直播课宠物资产兑换响应Data数据
    /// </summary>
    [System.Serializable]
    public class PetChangeData
    {
        public bool success;

        public static PetChangeData CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<PetChangeData>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [System.Serializable]
    public class RewordInfo
    {
        /// <summary>
        /// RewardSingle compares this string against five fixed ids to pick a label and sprite; any
        /// other value gets no new label.
        /// </summary>
        public string resourceId;
        /// <summary>
        /// Shown after the label in the form label+num.
        /// </summary>
        public int num;
        /// <summary>
        /// 奖品序列，比如：多累计三轮能量条，得到两次飞蛋机会，第二次飞蛋从 idx 下标为1的奖品开始。 从0开始
        /// </summary>
        public int idx;

        public static RewordInfo CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<RewordInfo>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }
}
