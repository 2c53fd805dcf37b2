/*
 * Reply to the egg-compound call, read with JsonUtility: the status fields plus an
 * eggcompound_sc_Data that describes the resulting egg.
 */
using System;

namespace Protocol
{

    
    [Serializable]
    public class eggcompound_sc_Data
    {
        
    
		public int egg_id;
		
		
    
		public int status;
		
		
    
		public int arabesques_shape_id;
		
		
    
		public int arabesques_id;
		
		
    
		public int background_color_id;
		
		
    
		public int accelerated_day;
		
		
    
		/// <summary>
		/// Hatch times arrive as raw strings, as in EggBackpack, but without the formatted
		/// variants.
		/// </summary>
		public string hatch_end_time;
		
		
    
		public string hatch_start_time;
		
		
    
		/// <summary>
		/// An extra count returned with the egg; EggBackpack has no such field.
		/// </summary>
		public int debris;
		
		
    
		public int pet_id;


        public static eggcompound_sc_Data CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<eggcompound_sc_Data>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }


    /// <summary>
    /// 服务端
    /// 宠物蛋合成返回
    /// 路由:api/egg/compound
    /// 消息ID:
    /// </summary>
    [Serializable]
    public class eggcompound_sc
    {
        
    
		public int code;
		
		
    
		public string msg;
		
		
    
		public int stat;
		
		
    
		public eggcompound_sc_Data data;


        public static eggcompound_sc CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<eggcompound_sc>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
