/*
 * Request body asking for a student's personalised-item details, serialized with JsonUtility.
 */
using System;

namespace Protocol
{
    /// <summary>
    /// 服务端
    /// 个性化商品查看
    /// 路由:api/personal/info
    /// 消息ID:
    /// </summary>
    [Serializable]
    public class personalinfo_cs
    {
        
    
		public int stu_id;


        public static personalinfo_cs CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<personalinfo_cs>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
