/*
 * Reply to the wear-and-deploy call. It carries only code, stat and msg, with no data object, and
 * is read and written through JsonUtility.
 */
using System;

namespace Protocol
{
    /// <summary>
    /// 服务端
    /// 穿戴与出装返回
    /// 路由:api/status/change
    /// 消息ID:
    /// </summary>
    [Serializable]
    public class statuschange_sc
    {
        
    
		public int code;
		
		
    
		public int stat;
		
		
    
		public string msg;


        public static statuschange_sc CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<statuschange_sc>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
