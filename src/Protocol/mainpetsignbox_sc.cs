/*
 * Describes a JSON response in which mainpetsignbox_sc wraps code, stat and msg around a data
 * object whose boxList holds RewordInfo entries. Conversion goes through Unity's JsonUtility.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BeforeClassGame.Interaction.bean;

namespace Protocol
{
    [Serializable]
    public class mainpetsignbox_sc_Data
    {
        /// <summary>
        /// RewordInfo comes from the imported BeforeClassGame.Interaction.bean namespace. It must
        /// be serializable by JsonUtility for this list to fill.
        /// </summary>
        public List<RewordInfo> boxList;

        public static mainpetsignbox_sc_Data CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<mainpetsignbox_sc_Data>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class mainpetsignbox_sc
    {
        public int code;
        public int stat;
        public string msg;
        public mainpetsignbox_sc_Data data;

        public static mainpetsignbox_sc CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<mainpetsignbox_sc>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }
}
