using UnityEngine;

namespace HotUpdate.UI.RaceThrough.DynamicMap.bean
{
    /// <summary>
    /// Field-less wrapper; JSON round trips through it carry no data.
    /// </summary>
    [System.Serializable]  
    public class RaceMaterialMapInfos{  

        // Static method to create from JSON
        public static RaceMaterialMapInfos CreateFromJSON(string jsonString)  
        {  
            return JsonUtility.FromJson<RaceMaterialMapInfos>(jsonString);  
        }  
        // Instance method to save to string  
        public string SaveToString()  
        {  
            return JsonUtility.ToJson(this);  
        }  
    }
}
