/*
 * Data classes for the egg-break reply, read with JsonUtility. eggbreak_sc holds the status fields
 * and an eggbreak_sc_Data, whose type tells which of pet_info or jem_info describes the outcome. A
 * pet carries its equipment as PetInfo_EqInfo entries.
 */
using System;

namespace Protocol
{

    
    /// <summary>
    /// Same three fields as EqInfo in the backpack reply, in a different order. JsonUtility matches
    /// by name, so field order does not affect parsing.
    /// </summary>
    [Serializable]
    public class PetInfo_EqInfo
    {
        
    
		public int resource_id;
		
		
    
		public int is_show;
		
		
    
		public int dress_type;


        public static PetInfo_EqInfo CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<PetInfo_EqInfo>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }


    /// <summary>
    /// The pet from the break. It has the same growth fields as a backpack pet, plus a status
    /// field.
    /// </summary>
    [Serializable]
    public class PetInfo
    {
        
    
		public int pet_id;
		
		
    
		public System.Collections.Generic.List<PetInfo_EqInfo> eq_info;
		
		
    
		public int star;
		
		
    
		public int stage_level;
		
		
    
		public int exp;
		
		
    
		public int level;
		
		
    
		public int is_show;
		
		
    
		public int status;
		
		
    
		public int resource_id;


        public static PetInfo CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<PetInfo>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }


    /// <summary>
    /// A gem result: its resource id, how many, and a pet resource id.
    /// </summary>
    [Serializable]
    public class JemInfo
    {
        
    
		public int resource_id;
		
        
    
		public int count;
		
		
    
		public int pet_resource_id;


        public static JemInfo CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<JemInfo>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }


    [Serializable]
    public class eggbreak_sc_Data
    {

        /// <summary>  // 0砸出宠物  1砸出宝石</summary>
        public int type;

        /// <summary>
        /// The result to read when type is 0.
        /// </summary>
        public PetInfo pet_info;

        /// <summary>
        /// The result to read when type is 1.
        /// </summary>
        public JemInfo jem_info;


        public static eggbreak_sc_Data CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<eggbreak_sc_Data>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }


    /// <summary>
    /// 服务端
    /// 用户背包砸蛋返回
    /// 路由:api/egg/break
    /// 消息ID:
    /// </summary>
    [Serializable]
    public class eggbreak_sc
    {
        
    
		public int code;
		
		
    
		public string msg;
		
		
    
		public int stat;
		
		
        public eggbreak_sc_Data data;
        

        public static eggbreak_sc CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<eggbreak_sc>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
