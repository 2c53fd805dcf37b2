/*
 * A message frame addressed by group id, room id and key, carrying a message id and a raw payload.
 * irc_message_frame_bean puts such a frame under messageInfo on top of ircmessage_sc. Both are
 * read and written with JsonUtility.
 */
using System;

namespace Protocol
{
    [Serializable]
    public class irc_message_frame
    {
        public int groupId;
        public string roomId;
        public string key;
        /// <summary>
        /// The message body is kept as raw bytes rather than text.
        /// </summary>
        public byte[] clientMes;
        public int msgId;

        public static irc_message_frame CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<irc_message_frame>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class irc_message_frame_bean : ircmessage_sc
    {
        public irc_message_frame messageInfo;


        /// <summary>
        /// Returns the derived type, so the nested messageInfo frame is parsed as well.
        /// </summary>
        public static irc_message_frame_bean CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<irc_message_frame_bean>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
