/*
 * Reply to the mall list call, read with JsonUtility. mallslist_sc holds the status fields, a
 * trace_id and a mallslist_sc_Data. That holds groups of type List, and each group holds Datum
 * goods entries. A count appears at both levels.
 */
using System;

namespace Protocol
{

    
    /// <summary>
    /// One item in the mall, with its resource id, type, name, price, dress_type and a free-form
    /// extra string.
    /// </summary>
    [Serializable]
    public class Datum
    {
        
    
		public int resource_id;
		
		
    
		public int type;
		
		
    
		public string name;
		
		
    
		public int price;
		
		
    
		public string extra;
		
		
    
		public int dress_type;


        public static Datum CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<Datum>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }


    /// <summary>
    /// Inside namespace Protocol the bare name List resolves to this class, which is why generic
    /// lists in these files are written as System.Collections.Generic.List.
    /// </summary>
    [Serializable]
    public class List
    {
        
    
		public System.Collections.Generic.List<Datum> data;
		
		
    
		/// <summary>
		/// A count sent beside data; nothing here ties it to the number of entries in data.
		/// </summary>
		public int count;


        public static List CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<List>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }


    [Serializable]
    public class mallslist_sc_Data
    {
        
    
		public System.Collections.Generic.List<List> list;
		
		
    
		public int count;


        public static mallslist_sc_Data CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<mallslist_sc_Data>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }


    /// <summary>
    /// 服务端
    /// 商店列表返回
    /// 路由:api/mall/list
    /// 消息ID:
    /// </summary>
    [Serializable]
    public class mallslist_sc
    {
        
    
		public int stat;
		
		
    
		public int code;
		
		
    
		public string trace_id;
		
		
    
		public string msg;
		
		
    
		public mallslist_sc_Data data;


        public static mallslist_sc CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<mallslist_sc>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
