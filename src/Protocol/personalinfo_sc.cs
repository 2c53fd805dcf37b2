/*
 * Reply with a student's personalised-item details, read with JsonUtility: the status fields, a
 * trace_id and a personalinfo_sc_Data.
 */
using System;

namespace Protocol
{

    
    [Serializable]
    public class personalinfo_sc_Data
    {
        
    
		public int stu_id;
		
		
    
		/// <summary>
		/// allow_buy_time and price are plain ints, and no unit or limit is applied to them here.
		/// </summary>
		public int allow_buy_time;
		
		
    
		public int price;


        public static personalinfo_sc_Data CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<personalinfo_sc_Data>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }


    /// <summary>
    /// 服务端
    /// 个性化商品查看返回
    /// 路由:api/personal/info
    /// 消息ID:
    /// </summary>
    [Serializable]
    public class personalinfo_sc
    {
        
    
		public int stat;
		
		
    
		public int code;
		
		
    
		public string trace_id;
		
		
    
		public string msg;
		
		
    
		public personalinfo_sc_Data data;


        public static personalinfo_sc CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<personalinfo_sc>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
