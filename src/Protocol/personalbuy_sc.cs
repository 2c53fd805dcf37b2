/*
 * Reply to a personalised-item order, read with JsonUtility: the status fields, a trace_id and a
 * personalbuy_sc_Data.
 */
using System;

namespace Protocol
{

    
    /// <summary>
    /// Has the same fields as personalinfo_sc_Data but is a separate class, so a field added to one
    /// reply is not seen in the other.
    /// </summary>
    [Serializable]
    public class personalbuy_sc_Data
    {
        
    
		public int stu_id;
		
		
    
		public int allow_buy_time;
		
		
    
		public int price;


        public static personalbuy_sc_Data CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<personalbuy_sc_Data>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }


    /// <summary>
    /// 服务端
    /// 个性化商品下单返回
    /// 路由:api/personal/buy
    /// 消息ID:
    /// </summary>
    [Serializable]
    public class personalbuy_sc
    {
        
    
		public int stat;
		
		
    
		public int code;
		
		
    
		public string trace_id;
		
		
    
		public string msg;
		
		
    
		public personalbuy_sc_Data data;


        public static personalbuy_sc CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<personalbuy_sc>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
