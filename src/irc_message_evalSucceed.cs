using System;
using Protocol;
using UnityEngine;

/// <summary>
/// A JSON payload reporting that a student passed a quiz stop, carrying the score and evalIndex.
/// </summary>
[Serializable]
public class irc_message_evalSucceed
{
    /// <summary>
    /// 学生id
    /// </summary>
    public int stuId;

    /// <summary>
    /// roomId
    /// </summary>
    public string roomId;

    /// <summary>
    /// 消息类型
    /// </summary>
    public int type;

    /// <summary>
    /// 分数
    /// </summary>
    public int score;

    /// <summary>
    /// 当次得分
    /// </summary>
    public int evalIndex;

    
    /// <summary>
    /// Creates an object from its JSON representation.
    /// </summary>
    /// <param name="jsonString">The JSON representation of the object.</param>
    /// <returns>The new  object.</returns>
    public static irc_message_evalSucceed CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<irc_message_evalSucceed>(jsonString);
    }
    /// <summary>
    /// Converts the  object into its JSON representation.
    /// </summary>
    /// <returns>The JSON representation of the object.</returns>
    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}

/// <summary>
/// A wrapper that nests the quiz result inside the common ircmessage_sc envelope for JsonUtility.
/// </summary>
[Serializable]
public class irc_message_evalSucceed_bean: ircmessage_sc
{
    public irc_message_evalSucceed messageInfo;
    
    /// <summary>
    /// Creates an object from its JSON representation.
    /// </summary>
    /// <param name="jsonString">The JSON representation of the object.</param>
    /// <returns>The new  object.</returns>
    public static irc_message_evalSucceed_bean CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<irc_message_evalSucceed_bean>(jsonString);
    }
    /// <summary>
    /// Converts the  object into its JSON representation.
    /// </summary>
    /// <returns>The JSON representation of the object.</returns>
    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}
