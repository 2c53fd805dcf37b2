using System;
using UnityEngine;

/// <summary>
/// Join (online = true) or leave (online = false) of the race chat sub-room, sent with
/// NativeManager.SendNativeCommonMessage. recoverMsgKey/recoverMsgId ask for the frames kept
/// since that message id.
/// </summary>
[Serializable]
public class joinChatSubRoom_cs
{
    public string roomId;
    public int groupId;
    public int stuId;
    public bool online;
    public int type;
    public string recoverMsgKey;
    public int recoverMsgId;

    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}
