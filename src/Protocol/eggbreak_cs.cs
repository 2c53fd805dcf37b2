/*
 * Request body naming the student and the egg to break, serialized with JsonUtility.
 */
using System;

namespace Protocol
{
    /// <summary>
    /// 服务端
    /// 用户背包砸蛋
    /// 路由:api/egg/break
    /// 消息ID:
    /// </summary>
    [Serializable]
    public class eggbreak_cs
    {
        
    
		public int stu_id;
		
		
    
		public int egg_id;


        public static eggbreak_cs CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<eggbreak_cs>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
