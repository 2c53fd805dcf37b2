using System.Collections.Generic;
using Protocol;
using StaticConfig;
using UnityEngine;

/// <summary>
/// Classroom (IRC) messages. Sends go to the host through NativeManager. Pushes from the host
/// ("app.app.api.ircMessage") are envelopes (ircmessage_sc) whose key is an IRCEventType code and
/// whose messageInfo is the payload object; each key is re-parsed with its envelope subclass and
/// sent on as the GameEvent its listeners wait for.
/// </summary>
public class IRCManager : MonoSinglton<IRCManager>
{
    /// <summary>
    /// One-way IRC send to the host. Declared here so that calls with a string payload do not
    /// bind to Component.SendMessage.
    /// </summary>
    public void SendMessage(string api, string json)
    {
        NativeManager.SendNativeIRCMessage(api, json);
    }

    public void ReceivedMessage(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            return;
        }
        ircmessage_sc header = ircmessage_sc.CreateFromJSON(json);
        if (header == null || string.IsNullOrEmpty(header.key))
        {
            return;
        }
        int key;
        if (!int.TryParse(header.key, out key))
        {
            Debug.Log("IRCManager: unknown key " + header.key);
            return;
        }

        switch ((IRCEventType)key)
        {
            case IRCEventType.IRCEventType_Chat:
                Send(GameEvent.IrcChatNativeToUnity, ircmessage_sc_chat.CreateFromJSON(json));
                break;
            case IRCEventType.IRCEventType_Like:
                Send(GameEvent.IrcLikeNativeToUnity, ircmessage_sc_like.CreateFromJSON(json).messageInfo);
                break;
            case IRCEventType.IRCEventType_Close_Chat:
                Send(GameEvent.IrcClose_Chat, ircmessage_sc_close_chat.CreateFromJSON(json).messageInfo);
                break;
            case IRCEventType.IRCEventType_Class_Switch:
            case IRCEventType.IRCEventType_Initiative_End:
                // Listeners read the key of the envelope itself.
                Send(GameEvent.IrcClassSwitchNativeToUnity, ircmessage_sc_class_switch.CreateFromJSON(json));
                break;
            case IRCEventType.IRCEventType_RefreshStus:
                Send(GameEvent.RefreshBeforeClassStudents, ircmessage_sc_updateStudents.CreateFromJSON(json).messageInfo);
                break;
            case IRCEventType.IRCEventType_RaceGame_Message:
                Send(GameEvent.RaceGameLogic, ircmessage_sc_game_bean.CreateFromJSON(json).messageInfo);
                break;
            case IRCEventType.IRCEventType_RaceGame_End:
                Send(GameEvent.GetIRCEndGameTimeEnd, ircmessage_sc_game_bean.CreateFromJSON(json).messageInfo);
                break;
            case IRCEventType.IRCEventType_RaceGame_Coin:
                Send(GameEvent.RaceDestroyCoin, irc_message_coin_bean.CreateFromJSON(json).messageInfo);
                break;
            case IRCEventType.IRCEventType_RaceGame_EvalSucceed:
                Send(GameEvent.RaceOtherPlayerEvalSucceed, irc_message_evalSucceed_bean.CreateFromJSON(json).messageInfo);
                break;
            case IRCEventType.IRCEventType_Onlien_Status:
                // The inner irc_online_status, which RaceIRCManager queues as it is.
                Send(GameEvent.RaceIrcOnlineState, irc_online_status_bean.CreateFromJSON(json).messageInfo);
                break;
            case IRCEventType.IRCEventType_Frame_Synchronize:
                ReceivedFrameSyncMessage(json);
                break;
            case (IRCEventType)220:
                // The race's end countdown (InteractiveDisplayView: "IRC220"); its listeners read no payload.
                EventManager.instance.SendEvent(GameEvent.EndGameTimeStart, null);
                break;
            default:
                Debug.Log("IRCManager: no handler for key " + header.key);
                break;
        }
    }

    /// <summary>
    /// Frame-sync push ("app.app.api.ircFrameSync"): an irc_message_frame_bean envelope whose
    /// messageInfo carries the protobuf bytes.
    /// </summary>
    public void ReceivedFrameSyncMessage(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            return;
        }
        irc_message_frame_bean bean = irc_message_frame_bean.CreateFromJSON(json);
        if (bean == null || bean.messageInfo == null)
        {
            return;
        }
        Send(GameEvent.RaceFrameSynchronize, bean.messageInfo);
    }

    private static void Send(GameEvent gameEvent, object payload)
    {
        if (payload == null)
        {
            return;
        }
        EventManager.instance.SendEvent(gameEvent, new List<object> { payload });
    }
}
