/*
 * Request sent from the chat popup and serialized with JsonUtility by field name; ChatPcInput
 * always sets chatType to 0 and sends the typed or recognized text.
 */
using System;
using UnityEngine;

namespace BeforeClassGame.Interaction.bean
{
    /// <summary>
    /// 发送的完成
    /// </summary>
    [System.Serializable]
    public class ChatReq
    {
        public int chatType; //0-对话：1语音
        public string msg;//消息内容
        public int stuId;//GameConfig.stu_id

        public static ChatReq CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<ChatReq>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    /// <summary>
    /// Has no fields, so SaveToString gives an empty JSON object and CreateFromJSON reads nothing.
    /// </summary>
    public class ChatResp
    {
        public static ChatResp CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<ChatResp>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }
}
