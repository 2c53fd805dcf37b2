/*
 * Request body for the pet-egg compound call. It carries only the student id and is serialized
 * with JsonUtility.
 */
using System;

namespace Protocol
{
    /// <summary>
    /// 服务端
    /// 宠物蛋合成
    /// 路由:api/egg/compound
    /// 消息ID:
    /// </summary>
    [Serializable]
    public class eggcompound_cs
    {
        
    
		public int stu_id;


        public static eggcompound_cs CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<eggcompound_cs>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
