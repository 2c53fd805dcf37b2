/*
 * Order request for a personalised item, naming the student and the resource to buy. Serialized
 * with JsonUtility.
 */
using System;

namespace Protocol
{
    /// <summary>
    /// 服务端
    /// 个性化商品下单
    /// 路由:api/personal/buy
    /// 消息ID:
    /// </summary>
    [Serializable]
    public class personalbuy_cs
    {
        
    
		public int stu_id;
		
		
    
		public int resource_id;


        public static personalbuy_cs CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<personalbuy_cs>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
