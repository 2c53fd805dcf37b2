/*
 * Reply that lists a student's unfinished onboarding steps as integer ids inside
 * onboardingget_sc_Data. Read with JsonUtility.
 */
using System;

namespace Protocol
{

    
    [Serializable]
    public class onboardingget_sc_Data
    {
        
    
		public System.Collections.Generic.List<int> unfinished_onboardings;


        public static onboardingget_sc_Data CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<onboardingget_sc_Data>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }


    /// <summary>
    /// 服务端
    /// 学生流程查询返回
    /// 路由:api/onboarding/get
    /// 消息ID:
    /// </summary>
    [Serializable]
    public class onboardingget_sc
    {
        
    
		/// <summary>
		/// The field order differs from the other replies, but JsonUtility matches by name, so
		/// parsing is unaffected.
		/// </summary>
		public int code;
		
		
    
		public onboardingget_sc_Data data;
		
		
    
		public string msg;
		
		
    
		public int stat;


        public static onboardingget_sc CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<onboardingget_sc>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
