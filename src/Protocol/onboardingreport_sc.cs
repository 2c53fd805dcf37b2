/*
 * Reply to an onboarding step report. It carries only code, stat and msg, with no data object, and
 * is read with JsonUtility.
 */
using System;

namespace Protocol
{
    /// <summary>
    /// 服务端
    /// 学生流程步骤上报返回
    /// 路由:api/onboarding/report
    /// 消息ID:
    /// </summary>
    [Serializable]
    public class onboardingreport_sc
    {
        
    
		public int code;
		
		
    
		public int stat;
		
		
    
		public string msg;


        public static onboardingreport_sc CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<onboardingreport_sc>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
