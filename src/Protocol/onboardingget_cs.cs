/*
 * Request body asking which onboarding steps a student has not finished, serialized with
 * JsonUtility.
 */
using System;

namespace Protocol
{
    /// <summary>
    /// 服务端
    /// 学生流程查询
    /// 路由:api/onboarding/get
    /// 消息ID:
    /// </summary>
    [Serializable]
    public class onboardingget_cs
    {
        
    
		public int stu_id;


        public static onboardingget_cs CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<onboardingget_cs>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
