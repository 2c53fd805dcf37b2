/*
 * Reply to the version request, read with JsonUtility; the payload is a versionget_sc_Data.
 */
using System;

namespace Protocol
{
    /// <summary>
    /// 服务端
    /// 版本请求返回
    /// 路由:api/version/get
    /// 消息ID:
    /// </summary>
    [Serializable]
    public class versionget_sc
    {
        
    
		/// <summary>
		/// code and stat are floats here, unlike the int status fields in the other replies.
		/// </summary>
		public float code;
		
		
    
		public string msg;
		
		
    
		public float stat;
		
		
    
		public versionget_sc_Data data;


        public static versionget_sc CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<versionget_sc>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
