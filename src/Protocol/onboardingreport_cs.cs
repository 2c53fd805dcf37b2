/*
 * Request body reporting finished onboarding steps for a student, serialized with JsonUtility.
 */
using System;

namespace Protocol
{
    /// <summary>
    /// 服务端
    /// 学生流程步骤上报
    /// 路由:api/onboarding/report
    /// 消息ID:
    /// </summary>
    [Serializable]
    public class onboardingreport_cs
    {
        
    
		public int stu_id;
		
		
    
		/// <summary>
		/// Several step ids can be reported in one request.
		/// </summary>
		public System.Collections.Generic.List<int> onboarding_steps;


        public static onboardingreport_cs CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<onboardingreport_cs>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
