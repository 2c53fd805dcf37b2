// Stand-in for the phone app's parts used by the before-class lobby: the PC speech-to-text (`app.api.pc.stt`,
// answered from what the user says: a PcSttResp partial result at once, the final one a second later; an empty
// utterance is a recogniser error), the PC ping (`app.api.pc.ping`, answered by the ack push with the same number
// unless the setting "answerPing" is false), the chat sub-room calls (printed), and the app's focus (the input
// `focus false|true`: OnApplicationFocus to every object, as the player does when the app leaves or comes back).
using System.Text.Json.Nodes;
using UnityEngine;

namespace PhoneApp
{
    public static class Lobby
    {
        static string sttIndex;
        static (string index, string result, int frame)? sttFinal;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register()
        {
            PhoneApp.answers["app.api.pc.stt"] = data =>
            {
                sttIndex = PhoneApp.requestIndex;
                System.Console.WriteLine("[app] speech-to-text listening");
                return null;
            };
            PhoneApp.heard += Heard;
            Player.onFrame += () =>
            {
                if (sttFinal is { } f && Time.frameCount >= f.frame)
                {
                    sttFinal = null;
                    PhoneApp.Reply(f.index, "app.api.pc.stt", f.result);
                }
            };
            PhoneApp.answers["app.api.pc.ping"] = data =>
            {
                if (PhoneApp.Setting("answerPing", true)) PhoneApp.PushNextFrame("app.api.pc.ping", data);
                return null;
            };
            // `focus false|true`: the app goes to the background or comes back; the player tells every object.
            Player.commands["focus"] = rest =>
            {
                bool focus = rest.Trim() != "false";
                foreach (var root in Player.SceneRoots) root.BroadcastMessage("OnApplicationFocus", focus, SendMessageOptions.DontRequireReceiver);
            };
            PhoneApp.answers["app.bus.joinChatSubRoom"] = data => Room("joined", data);
            PhoneApp.answers["app.bus.leaveChatSubRoom"] = data => Room("left", data);
        }

        static void Heard(string text)
        {
            if (sttIndex == null) return;
            string index = sttIndex;
            sttIndex = null;
            text = text.Trim();
            if (text.Length == 0)
            {
                PhoneApp.Reply(index, "app.api.pc.stt", Stt("", false, "no speech"));
                return;
            }
            PhoneApp.Reply(index, "app.api.pc.stt", Stt(text.Substring(0, (text.Length + 1) / 2), true, ""));
            sttFinal = (index, Stt(text, false, ""), Time.frameCount + 30);
        }

        static string Stt(string text, bool updating, string error) =>
            new JsonObject { ["updateText"] = text, ["updating"] = updating, ["error"] = error }.ToJsonString();

        static string Room(string what, string data)
        {
            var room = string.IsNullOrEmpty(data) ? new JsonObject() : JsonNode.Parse(data).AsObject();
            System.Console.WriteLine("[app] " + what + " chat sub-room " + room["roomId"] + " group " + room["groupId"] + " as " + room["stuId"]);
            return null;
        }
    }
}
