/*
 * Request body asking for a student's personalised goods list, serialized with JsonUtility.
 */
using System;

namespace Protocol
{
    /// <summary>
    /// 服务端
    /// 个性化商品列表
    /// 路由:api/personal/list
    /// 消息ID:
    /// </summary>
    [Serializable]
    public class personallist_cs
    {
        
    
		public int stu_id;


        public static personallist_cs CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<personallist_cs>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
