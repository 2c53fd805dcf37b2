using UnityEngine;

namespace HotUpdate.UI.RaceThrough.DynamicMap.bean
{
    /// <summary>
    /// Response envelope around the race material; data is read only through JsonUtility's
    /// field-name mapping.
    /// </summary>
    [System.Serializable]  
    public class RaceMaterialnfo{  
        public int code;
        public int stat;
        public string msg;
        public RaceMaterialData data;
        // Static method to create from JSON  
        public static RaceMaterialnfo CreateFromJSON(string jsonString)  
        {  
            return JsonUtility.FromJson<RaceMaterialnfo>(jsonString);  
        }  
        // Instance method to save to string  
        public string SaveToString()  
        {  
            return JsonUtility.ToJson(this);  
        }  
    }
}
