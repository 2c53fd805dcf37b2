/*
 * Request and response shapes for an energy-bar compensation reward, each converted with
 * JsonUtility. The response wraps code, stat and msg around a data object whose boxList holds
 * RewordInfo entries. Nested types must stay [Serializable] for JsonUtility to fill them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BeforeClassGame.Interaction.bean
{
    /// <summary>
    /// 直播课点亮用户能量条补偿奖励请求
    /// </summary>
    [System.Serializable]
    public class HonourCompensateReq
    {
        public int stuId;
        public int bizId;
        public int planId;
        public int classId;

        public static HonourCompensateReq CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<HonourCompensateReq>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [System.Serializable]
    public class HonourCompensateResp
    {
        public int code;
        public int stat;
        public string msg;
        public HonourCompensateData data;

        public static HonourCompensateResp CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<HonourCompensateResp>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [System.Serializable]
    public class HonourCompensateData
    {
        /// <summary>
        /// Each entry carries a resourceId, a count and an idx, the form RewardSingle displays.
        /// </summary>
        public List<RewordInfo> boxList;
    }
}
