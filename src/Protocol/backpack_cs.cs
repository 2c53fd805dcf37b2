/*
 * Request body asking for a student's backpack, written to and read from JSON with Unity's
 * JsonUtility.
 */
using System;

namespace Protocol
{
    /// <summary>
    /// 服务端
    /// 用户背包
    /// 路由:api/backpack
    /// 消息ID:
    /// </summary>
    [Serializable]
    public class backpack_cs
    {
        
    
		public int stu_id;
		
		
    
		/// <summary>
		/// Each need_ flag is a separate JSON boolean and is false unless set.
		/// </summary>
		public bool need_egg;
		
		
    
		public bool need_pet;
		
		
    
		public bool need_prop;
		
		
    
		public bool need_skin;


        public static backpack_cs CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<backpack_cs>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
