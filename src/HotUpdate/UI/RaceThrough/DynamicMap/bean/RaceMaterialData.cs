using System.Collections.Generic;
using UnityEngine;

namespace HotUpdate.UI.RaceThrough.DynamicMap.bean
{
    /// <summary>
    /// Race material payload; mapInfos, speedRule and petSpeedRule stay raw strings for a later
    /// parse.
    /// </summary>
    [System.Serializable]  
    public class RaceMaterialData{  
        public List<RaceMaterialTopic> topicList;// 知识包答案
        public string mapInfos;// 地图资源信息
        public int mapId;// 动态地图id
        public string postCharacter;// 邮递员名称
        public string speedRule; // 加速规则
        public string petSpeedRule; // 宠物加速规则
        public List<string> coinNames; // 金币名称
        // Static method to create from JSON
        public static RaceMaterialData CreateFromJSON(string jsonString)  
        {  
            return JsonUtility.FromJson<RaceMaterialData>(jsonString);  
        }  
        // Instance method to save to string  
        public string SaveToString()  
        {  
            return JsonUtility.ToJson(this);  
        }  
    }
}
