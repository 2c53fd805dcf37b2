using System.Collections.Generic;
using UnityEngine;

namespace HotUpdate.UI.RaceThrough.DynamicMap.bean
{
    /// <summary>
    /// One quiz topic; fields must keep their JSON key names for JsonUtility to fill them.
    /// </summary>
    [System.Serializable]  
    public class RaceMaterialTopic{  
        public int id;// ID
        public float audioLength;// 音频时长
        public string audioUrl;// 音频地址
        public string title;// 题目
        public string contentHanZi;// 内容汉字
        public string contentPinYin;// 内容拼音
        public string ircContent;// 设计抢答交互题的求助小羊内容
        /// <summary>
        /// JsonUtility leaves missing list fields empty, so callers should expect empty lists as
        /// well as filled ones.
        /// </summary>
        public List<string> contentHanZiArr;// 药方内容汉字
        public List<string> ircContentArr;// 药方内容
        // Static method to create from JSON
        public static RaceMaterialTopic CreateFromJSON(string jsonString)  
        {  
            return JsonUtility.FromJson<RaceMaterialTopic>(jsonString);  
        }  
        // Instance method to save to string  
        public string SaveToString()  
        {  
            return JsonUtility.ToJson(this);  
        }  
    }
}
