using System;
using Protocol;
using UnityEngine;

/// <summary>
/// A JSON payload for a spawned item. type is 0 for a coin and 1 for a chest.
/// </summary>
[Serializable]
public class irc_message_coin
{
    /// <summary>
    /// groupId
    /// </summary>
    public int groupId;

    /// <summary>
    /// roomId
    /// </summary>
    public string roomId;

    /// <summary>
    /// 生成物品名称
    /// </summary>
    public string coinName;

    /// <summary>
    /// 生成物品类型：0-金币，1-宝箱
    /// </summary>
    public int type;
    
    
    /// <summary>
    /// Creates an object from its JSON representation.
    /// </summary>
    /// <param name="jsonString">The JSON representation of the object.</param>
    /// <returns>The new  object.</returns>
    public static irc_message_coin CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<irc_message_coin>(jsonString);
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
/// A wrapper that nests messageInfo inside the common ircmessage_sc envelope for JsonUtility.
/// </summary>
[Serializable]
public class irc_message_coin_bean: ircmessage_sc
{
    public irc_message_coin messageInfo;
    
    /// <summary>
    /// Creates an object from its JSON representation.
    /// </summary>
    /// <param name="jsonString">The JSON representation of the object.</param>
    /// <returns>The new  object.</returns>
    public static irc_message_coin_bean CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<irc_message_coin_bean>(jsonString);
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
