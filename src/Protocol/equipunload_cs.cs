/*
 * Request body to unload equipment from a pet, naming the pet and an equipment type. Serialized
 * with JsonUtility.
 */
using System;

namespace Protocol
{
    /// <summary>
    /// 服务端
    /// 宠物卸下装备
    /// 路由:api/equipment/unload
    /// 消息ID:
    /// </summary>
    [Serializable]
    public class equipunload_cs
    {
        
    
		public int pet_id;
		
		
    
		public int equip_type;


        public static equipunload_cs CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<equipunload_cs>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
