/*
 * Classes for the resource lookup reply, read with Unity's JsonUtility. resource_sc holds the
 * status fields and a resource_sc_Data_List, whose resource_info list has one resource_sc_Data per
 * resource. resource_sc_Detail is a separate, wider record with prefab, icon and stage paths for
 * pets, eggs and equipment.
 */
using System;

namespace Protocol
{

    
    [Serializable]
    public class resource_sc_Detail
    {
        
    
		public int id;
		
		
		
    
		public string name;
		
		
    
		public int type;
		
		
		
    
		/// <summary>
		/// JsonUtility matches keys by exact, case-sensitive name. So this key is dressType, unlike
		/// dress_type in resource_sc_Data, and Unity_ResourcesType starts with a capital.
		/// </summary>
		public int dressType;
		
		
    
		public int price;
		
		
    
		public string image;
		
		
    
		public string unity_egg_image;
		
		
    
		public string unity_pet_prefabPath;

        /// <summary>
        /// //宠物头像
        /// </summary>
        public string unity_pet_iconPath;

        /// <summary>
        /// //宠物头像
        /// </summary>
        public string unity_pet_stageIconPath;

        /// <summary>
        /// //资源图片
        /// </summary>
        public string unity_equipment_iconPath;

        /// <summary>
        /// //资源模型
        /// </summary>
        public string unity_equipment_prefabPath;

        public int unity_stageID;
		
		
    
		/// <summary>
		/// A list of stage ids kept alongside the single unity_stageID.
		/// </summary>
		public System.Collections.Generic.List<int> unity_stageIDList;
		
		
    
		public string unity_stageDiamond_iconPath;
		
		
    
		public int unity_stageDiamond_ID;
		
		
    
		public int Unity_ResourcesType;

		/// <summary>
		/// // 宠物界面pag文件url
		/// </summary>
		public string pet_pag_url;
		
		
    
		public int egg_type;


        public static resource_sc_Detail CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<resource_sc_Detail>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }


    [Serializable]
    public class resource_sc_Data
    {
        
    
		public int resource_id;
		
		
    
		public int price;
		
		
    
		public string image;
		
		
    
		public int dress_type;
		
		
    
		public int egg_type;
		
		
    
		public string name;
		
        
    
		/// <summary>
		/// extra and additional are free-form strings that nothing here parses.
		/// </summary>
		public string extra;
		
		
    
		public string additional;
		
		
    
		public int resource_type;


        public static resource_sc_Data CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<resource_sc_Data>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }


    [Serializable]
    public class resource_sc_Data_List
    {
        
    
		/// <summary>
		/// Resources come back as a list even when only one resource id is requested.
		/// </summary>
		public System.Collections.Generic.List<resource_sc_Data> resource_info;


        public static resource_sc_Data_List CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<resource_sc_Data_List>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }


    /// <summary>
    /// 服务端
    /// 资源查阅返回
    /// 路由:api/resource/detail
    /// 消息ID:
    /// </summary>
    [Serializable]
    public class resource_sc
    {
        
    
		public int code;
		
		
    
		public resource_sc_Data_List data;
		
		
    
		public string msg;
		
		
    
		public int stat;


        public static resource_sc CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<resource_sc>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
