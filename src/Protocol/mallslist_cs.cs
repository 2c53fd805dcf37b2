/*
 * Request body asking for the mall list for one student, serialized with JsonUtility.
 */
using System;

namespace Protocol
{
    /// <summary>
    /// 服务端
    /// 商店列表
    /// 路由:api/mall/list
    /// 消息ID:
    /// </summary>
    [Serializable]
    public class mallslist_cs
    {
        
    
		public int stu_id;


        public static mallslist_cs CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<mallslist_cs>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
