/*
 * Reply carrying the anti-addiction setting, read with JsonUtility. onlinelimit_sc holds the
 * status fields and an onlinelimit_sc_Data with the setting.
 */
using System;

namespace Protocol
{

    
    [Serializable]
    public class onlinelimit_sc_Data
    {
        
    
		/// <summary>
		/// An int flag rather than a bool, so callers must compare it with a number.
		/// </summary>
		public int is_indulge;


        public static onlinelimit_sc_Data CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<onlinelimit_sc_Data>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }


    /// <summary>
    /// 服务端
    /// 获取防沉迷配置返回
    /// 路由:api/online/limit
    /// 消息ID:
    /// </summary>
    [Serializable]
    public class onlinelimit_sc
    {
        
    
		public int code;
		
		
    
		public onlinelimit_sc_Data data;
		
		
    
		public string msg;
		
		
    
		public int stat;


        public static onlinelimit_sc CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<onlinelimit_sc>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
