/*
 * Reply with a student's personalised goods list, read with JsonUtility. personallist_sc holds the
 * status fields, a trace_id and a personallist_sc_Data. That has a list of
 * personallist_sc_Data_List entries and a count.
 */
using System;

namespace Protocol
{

    
    /// <summary>
    /// One goods entry, identified by goods_id, with its resource id, quantity, name and price.
    /// </summary>
    [Serializable]
    public class personallist_sc_Data_List
    {
        
    
		public int goods_id;
		
		
    
		public int stu_id;
		
		
    
		public int resource_id;
		
		
    
		/// <summary>
		/// create_time arrives as an int and create_time_format as a ready-made string, so display
		/// code need not format the int.
		/// </summary>
		public int create_time;
		
		
    
		public string create_time_format;
		
		
    
		public int resource_nums;
		
		
    
		public string resource_name;
		
		
    
		public int resource_price;


        public static personallist_sc_Data_List CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<personallist_sc_Data_List>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }


    [Serializable]
    public class personallist_sc_Data
    {
        
    
		public System.Collections.Generic.List<personallist_sc_Data_List> list;
		
		
    
		public int count;


        public static personallist_sc_Data CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<personallist_sc_Data>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }


    /// <summary>
    /// 服务端
    /// 个性化商品列表返回
    /// 路由:api/personal/list
    /// 消息ID:
    /// </summary>
    [Serializable]
    public class personallist_sc
    {
        
    
		public int stat;
		
		
    
		public int code;
		
		
    
		public string trace_id;
		
		
    
		public string msg;
		
		
    
		public personallist_sc_Data data;


        public static personallist_sc CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<personallist_sc>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
