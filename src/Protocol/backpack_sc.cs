/*
 * Data classes for the backpack reply, read with Unity's JsonUtility. backpack_sc holds the status
 * fields and a backpack_sc_Data, which has one list per item kind: props, pets, eggs and skins.
 * Pets nest their equipment as EqInfo entries. JsonUtility matches JSON keys to public field names
 * exactly, so a renamed field silently stays at its default when parsed.
 */
using System;

namespace Protocol
{

    
    /// <summary>
    /// One prop stack: the resource it refers to, how many are held, and an is_new flag.
    /// </summary>
    [Serializable]
    public class PropBackpack
    {
        
    
		public int resource_id;
		
		
    
		public int count;
		
		
    
		public bool is_new;


        public static PropBackpack CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<PropBackpack>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }


    /// <summary>
    /// An equipment entry attached to a pet. is_show is an int here, not a bool like the is_new
    /// fields.
    /// </summary>
    [Serializable]
    public class EqInfo
    {
        
    
		public int resource_id;
		
		
    
		public int dress_type;
		
		
    
		public int is_show;


        public static EqInfo CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<EqInfo>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }


    [Serializable]
    public class PetBackpack
    {
        
    
		public int pet_id;
		
		
    
		public int resource_id;
		
		
    
		public bool is_new;
		
		
    
		public int is_show;
		
		
    
		/// <summary>
		/// Equipment attached to this pet, one EqInfo per item.
		/// </summary>
		public System.Collections.Generic.List<EqInfo> eq_info;
		
		
    
		public int star;
		
		
    
		public int stage_level;
		
		
    
		public int exp;
		
		
    
		public int level;

        public static PetBackpack CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<PetBackpack>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }


    /// <summary>
    /// One egg. Its hatch start and end times arrive both as raw strings and as preformatted
    /// strings, and the raw times are strings rather than numbers.
    /// </summary>
    [Serializable]
    public class EggBackpack
    {
        
    
		public int egg_id;
		
		
    
		public int background_color_id;
		
		
    
		public int arabesques_id;
		
		
    
		public int accelerated_day;
		
		
    
		public string hatch_end_time;
		
		
    
		public string hatch_start_time;
		
		
    
		public int status;
		
		
    
		public int arabesques_shape_id;
		
		
    
		public int pet_id;
		
		
    
		public string hatch_start_time_format;
		
		
    
		public string hatch_end_time_format;
		
		
    
		public string modify_time_format;
		
		
    
		public string modify_time;
		
		
    
		public int hatch_hour;
		
		
    
		public string hatch_title;
		
		
    
		public int hatch_condition_day;
		
		
    
		public int hatch_day;
		
		
    
		public bool is_new;


        public static EggBackpack CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<EggBackpack>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }


    /// <summary>
    /// One skin: the resource id and its count.
    /// </summary>
    [Serializable]
    public class SkinBackpack
    {
        
    
		public int resource_id;
		
		
    
		/// <summary>
		/// count is a string here, while PropBackpack.count is an int, so code that reads skins
		/// must parse it.
		/// </summary>
		public string count;


        public static SkinBackpack CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<SkinBackpack>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }


    [Serializable]
    public class backpack_sc_Data
    {
        
    
		/// <summary>
		/// A single flag that sits beside the four lists rather than inside any item.
		/// </summary>
		public bool hatch_limit;
		
		
    
		public System.Collections.Generic.List<PropBackpack> prop_backpack;
		
		
    
		public System.Collections.Generic.List<PetBackpack> pet_backpack;
		
		
    
		public System.Collections.Generic.List<EggBackpack> egg_backpack;
		
		
    
		public System.Collections.Generic.List<SkinBackpack> skin_backpack;


        public static backpack_sc_Data CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<backpack_sc_Data>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }


    /// <summary>
    /// 服务端
    /// 用户背包返回
    /// 路由:api/backpack
    /// 消息ID:
    /// </summary>
    [Serializable]
    public class backpack_sc
    {
        
    
		public int code;
		
		
    
		public string msg;
		
		
    
		public int stat;
		
		
    
		/// <summary>
		/// The lists are reached only through this nested object.
		/// </summary>
		public backpack_sc_Data data;


        public static backpack_sc CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<backpack_sc>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
