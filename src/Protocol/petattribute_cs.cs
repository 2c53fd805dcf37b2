/*
 * Defines request and response bodies for pet equipment, pet attributes, pet display and version
 * lookup, all converted with Unity's JsonUtility. The request types are flat id fields, and
 * attributeequip_cs adds an optional list of ResourceInfo. attributeequip_sc, petattribute_sc and
 * petshow_sc each wrap code, msg and stat around a _Data object. Field names are snake_case
 * because JsonUtility maps JSON keys to field names exactly, so renaming a field changes the key
 * that is read and written.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Protocol
{
    [Serializable]
    public class ResourceInfo
    {
        public int resource_id;
        public int resource_type;

        public static ResourceInfo CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<ResourceInfo>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class attributeequip_cs
    {
        //请求用，服务端请求不需要
        public List<ResourceInfo> resource_info;
        public int pet_id;  //宠物id
        public int resource_id;
        public static attributeequip_cs CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<attributeequip_cs>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class attributeequip_sc_Data
    {
        /// <summary>
        /// A single equipped id. Any other items the JSON lists under this key do not fit into it.
        /// </summary>
        public int show_equip;  //已穿戴装备id
        public static attributeequip_sc_Data CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<attributeequip_sc_Data>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class attributeequip_sc
    {
        public int code;
        public string msg;
        public int stat;
        public attributeequip_sc_Data data;

        public static attributeequip_sc CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<attributeequip_sc>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class ArticleInfo
    {
        public int resource_id;
        public int resource_num;
        public static ArticleInfo CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<ArticleInfo>(jsonString);
        }
        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class petattribute_cs
    {
        //请求体
        public int pet_id;  //宠物id
        public int stu_id;  //学生id
        /// <summary>
        /// The codes listed match LogInfo.action, so the same numbers mean the same actions in both
        /// places.
        /// </summary>
        public int action_type; //1--按下购买装备2--点击装备取消 3--按下道具4-小游戏入口5-奖励宠物球弹窗6-游戏中心
        
        public int action_num;  //留言：资源n id:资源id --次数
        public static petattribute_cs CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<petattribute_cs>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    /// <summary>
    /// Has the same two fields as ArticleInfo but is a distinct type, so a list of one cannot be
    /// assigned to a list of the other without copying.
    /// </summary>
    [Serializable]
    public class petattribute_sc_Data_ArticleInfo
    {
        public int resource_id;
        public int resource_num;
        public static petattribute_sc_Data_ArticleInfo CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<petattribute_sc_Data_ArticleInfo>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class petattribute_sc_Data
    {
        public List<petattribute_sc_Data_ArticleInfo> article_info;
        public int stage_level;  //1--蛋状态  2--破壳后的未升级状态
        public int level;  //1级  2--2级 3-3级 4-4级 5--5级
        /// <summary>
        /// The total experience value, unlike PetItemInfo.exp, which the note there calls current
        /// experience points.
        /// </summary>
        public int exp;  //总经验值
        /// <summary>
        /// Uses 1 and 2 rather than 0 and 1, so a missing key parses as 0, which matches neither
        /// state.
        /// </summary>
        public int is_upgrade;  //1--未升级  2--升级
        public int stage_id;  // 1-蛋 2-破壳 3-1阶段顶级 4-2阶段顶级
        public static petattribute_sc_Data CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<petattribute_sc_Data>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class petattribute_sc
    {
        public int code;
        public string msg;
        public int stat;
        public petattribute_sc_Data data;

        public static petattribute_sc CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<petattribute_sc>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class petshow_cs
    {
        public int pet_id;
        /// <summary>
        /// Only 1 means on. Any other value, including the 0 a missing key produces, means off.
        /// </summary>
        public int status;  // 展示状态 1-开启 2-其他的话就是关闭
        public int stu_id;
        public static petshow_cs CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<petshow_cs>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class petshow_sc_Data
    {
        /// <summary>
        /// Parsed as whatever id the server returns. It is not checked against the pet_id sent in
        /// petshow_cs.
        /// </summary>
        public int show_pet_id;
        public static petshow_sc_Data CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<petshow_sc_Data>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class petshow_sc
    {
        public int code;
        public string msg;
        public int stat;
        public petshow_sc_Data data;

        public static petshow_sc CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<petshow_sc>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class versionget_cs
    {
        /// <summary>
        /// The note suggests a text value such as INAPP, and it is sent as written.
        /// </summary>
        public string from;  //INAPP,
        public static versionget_cs CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<versionget_cs>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class versionget_sc_Data
    {
        /// <summary>
        /// cdn and version are both plain strings, so no version comparison happens in this class.
        /// </summary>
        public string cdn;
        public string version;
        public static versionget_sc_Data CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<versionget_sc_Data>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }
}
