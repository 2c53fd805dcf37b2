/*
 * Request for the anti-addiction settings. It has no fields, so SaveToString gives an empty JSON
 * object.
 */
using System;

namespace Protocol
{
    /// <summary>
    /// 服务端
    /// 获取防沉迷配置
    /// 路由:api/online/limit
    /// 消息ID:
    /// </summary>
    [Serializable]
    public class onlinelimit_cs
    {


        public static onlinelimit_cs CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<onlinelimit_cs>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
