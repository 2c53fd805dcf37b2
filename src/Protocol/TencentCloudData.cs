/*
 * Defines the JSON message shapes for a classroom chat channel and converts each one to and from
 * text with Unity's JsonUtility. ircmessage_sc holds the envelope fields (key, sender, roomName,
 * sendTime, isRecoverTopic). Each subclass adds a messageInfo payload of its own type: student
 * lists, chat, likes, class switch, chat close, game and online status. JsonUtility fills only the
 * public fields of the exact type it is asked to build, so a payload is read only when the text is
 * parsed with that subclass's CreateFromJSON. ircMessage_cs is a separate shape that carries
 * sender and receiver StuInfo records plus text and a like type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Protocol
{
    [Serializable]
    public class ircMessage_cs
    {
        public StuInfo fromStudent;
        public StuInfo toStudent;
        public string message;
        public int likeType;
        public int type; //1-单点群聊通知消息 2-点赞发送消息

        /// <summary>
        /// JsonUtility matches JSON keys to public field names exactly and ignores keys that have
        /// no matching field. Fields the JSON leaves out keep their defaults, so text without
        /// "type" reads as type 0, which is neither of the two codes noted above.
        /// </summary>
        public static ircMessage_cs CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<ircMessage_cs>(jsonString);
        }

        /// <summary>
        /// Writes every public field, including the nested StuInfo records, as one JSON object.
        /// CreateFromJSON can read the result back.
        /// </summary>
        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    //sender : 发送者
    //roomName : 房间名，为 classId 加 _dict 后缀，表示字典数据
    //key : 指令名
    //sendTime : 发送时间
    [Serializable]
    public class ircmessage_sc
    {
        /// <summary>
        /// These five fields are shared by every subclass below. Parsing with this base class alone
        /// reads them and drops messageInfo, which is enough to inspect key before a payload type
        /// is chosen.
        /// </summary>
        public bool isRecoverTopic;
        public string key;
        public string sender;
        public string roomName;
        public string sendTime;

        public static ircmessage_sc CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<ircmessage_sc>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    /// <summary>
    /// The inherited envelope fields and messageInfo sit side by side in the same JSON object, so
    /// one parse fills both.
    /// </summary>
    [Serializable]
    public class ircmessage_sc_updateStudents : ircmessage_sc
    {
        public ircmessage_sc_students messageInfo;

        /// <summary>
        /// Hides the base CreateFromJSON of the same name. Only a call through this type fills
        /// messageInfo as ircmessage_sc_students.
        /// </summary>
        public static ircmessage_sc_updateStudents CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<ircmessage_sc_updateStudents>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class ircmessage_sc_students
    {
        public int type;
        public List<StuInfo> stuInfos;
        /// <summary>
        /// currentTop and stuInfos are separate lists that are parsed independently. Nothing here
        /// requires the top entries to also appear in stuInfos.
        /// </summary>
        public List<StuInfo> currentTop;

        public static ircmessage_sc_students CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<ircmessage_sc_students>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class ircmessage_sc_chat : ircmessage_sc
    {
        public ircmessage_sc_chat_bean messageInfo;

        /// <summary>
        /// Same pattern as the other subclasses: parse through this type to get the chat payload in
        /// messageInfo.
        /// </summary>
        public static ircmessage_sc_chat CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<ircmessage_sc_chat>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class ircmessage_sc_chat_bean
    {
        public int isXubao;
        public string from;
        public string evenexc;
        public int titleId;
        public string msg;
        public string path;
        public string to;
        public string name;
        public int chatType;
        public string stuId;

        public static ircmessage_sc_chat_bean CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<ircmessage_sc_chat_bean>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class ircmessage_sc_like : ircmessage_sc
    {
        public ircmessage_sc_like_bean messageInfo;

        public static ircmessage_sc_like CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<ircmessage_sc_like>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class ircmessage_sc_like_bean
    {
        public int type; //1-点赞 2-取消点赞
        /// <summary>
        /// fromStudent and toStudent use the slim ircmessage_sc_like_students shape (id, name,
        /// icon) rather than StuInfo, so any pet or game fields in the JSON are dropped.
        /// </summary>
        public ircmessage_sc_like_students fromStudent;
        public ircmessage_sc_like_students toStudent;
        public int likeType;

        public static ircmessage_sc_like_bean CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<ircmessage_sc_like_bean>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class ircmessage_sc_like_students
    {
        public int stuId;
        public string name;
        public string avtarIcon;
    }

    [Serializable]
    public class ircmessage_sc_class_switch : ircmessage_sc
    {
        public ircmessage_sc_class_switch_bean messageInfo;

        public static ircmessage_sc_class_switch CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<ircmessage_sc_class_switch>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    /// <summary>
    /// Has no fields, so ToJson writes {} and parsing fills nothing. For this message type only the
    /// inherited envelope fields carry data.
    /// </summary>
    [Serializable]
    public class ircmessage_sc_class_switch_bean
    {
    }

    [Serializable]
    public class ircmessage_sc_close_chat : ircmessage_sc
    {
        public ircmessage_sc_close_chat_bean messageInfo;

        public static ircmessage_sc_close_chat CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<ircmessage_sc_close_chat>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class ircmessage_sc_close_chat_bean
    {
        /// <summary>
        /// This is the payload's own sendTime and is separate from the envelope's sendTime on
        /// ircmessage_sc. Each is filled from its own key.
        /// </summary>
        public string sendTime;
        public bool open;
        /// <summary>
        /// Declared as string, so the codes listed in the note are held as text such as "2" and
        /// have to be compared as strings, not as ints.
        /// </summary>
        public string type; //1-点名 2-红包 3-上课铃
        public string from;
        public bool disable;
    }

    /// <summary>
    /// Serves as the payload of ircmessage_sc_game_bean. It also has its own CreateFromJSON for
    /// text that holds only the payload.
    /// </summary>
    [Serializable]
    public class ircmessage_sc_game
    {
        public int type;
        public int planId;
        public int groupId;
        public string roomId;
        public List<StuInfo> stuList;
        /// <summary>
        /// The start, stop and next-start timestamps are 32-bit ints, so values above 2,147,483,647
        /// do not fit.
        /// </summary>
        public int gameStartTimeStamp;
        public int gameStopTimeStamp;
        public int gameWaitTime; //等待时长(小游戏启动等待时长,小游戏结束为显示成绩等待时长)
        public int batchId;
        public int gameNextStartTimeStamp;
        public bool isForce;

        public static ircmessage_sc_game CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<ircmessage_sc_game>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class ircmessage_sc_game_bean : ircmessage_sc
    {
        public ircmessage_sc_game messageInfo;

        public static ircmessage_sc_game_bean CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<ircmessage_sc_game_bean>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class irc_online_status
    {
        /// <summary>
        /// One online flag applies to every id in stuIds, so a single message reports a group
        /// coming online or a group going offline, not a mix of both.
        /// </summary>
        public bool online;
        public List<int> stuIds;

        public static irc_online_status CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<irc_online_status>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    public class irc_online_status_bean : ircmessage_sc
    {
        public irc_online_status messageInfo;

        public static irc_online_status_bean CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<irc_online_status_bean>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }
}
