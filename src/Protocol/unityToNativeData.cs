/*
 * Defines the JSON sent toward the native side. untiyToNative carries Index and API strings with a
 * Data string, and FrameSyncCallBack_Data is a small body holding messageId.
 */
using System;
using UnityEngine;

namespace Protocol
{
    [Serializable]
    public class FrameSyncCallBack_Data
    {
        //消息id,不为其他就是默认为-1
        public int messageId;
        public static FrameSyncCallBack_Data CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<FrameSyncCallBack_Data>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class untiyToNative
    {
        public string Index;
        public string API;
        /// <summary>
        /// A string, so a body such as FrameSyncCallBack_Data can be turned to text with its
        /// SaveToString and embedded here as an escaped string.
        /// </summary>
        public string Data;

        public static untiyToNative CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<untiyToNative>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }
}
