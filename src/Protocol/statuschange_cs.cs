/*
 * Request body for wearing items and deploying pets or eggs. It carries the student id and three
 * separate lists of ids, and is serialized with JsonUtility.
 */
using System;

namespace Protocol
{
    /// <summary>
    /// 服务端
    /// 穿戴与出装
    /// 路由:api/status/change
    /// 消息ID:
    /// </summary>
    [Serializable]
    public class statuschange_cs
    {
        
    
		public int stu_id;
		
		
    
		public System.Collections.Generic.List<int> dress_resource_ids;
		
		
    
		public System.Collections.Generic.List<int> pet_ids;
		
		
    
		public System.Collections.Generic.List<int> egg_ids;


        public static statuschange_cs CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<statuschange_cs>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
