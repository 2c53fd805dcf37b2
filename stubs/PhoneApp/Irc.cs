// Stand-in for the class server's IRC relay, reached through the phone app: every `app.sys.irc.*` send of the game
// comes back on the next frame to the whole room, the sender included, as the push `app.app.api.ircMessage`
// (the frame-sync send as `app.app.api.ircFrameSync`), in the envelope IRCManager reads:
// {"key": "<IRCEventType code>", "sender": "<stuId>", "roomName", "sendTime", "messageInfo": {payload}}.
// Chat and likes get the names of the students from the lobby seed (GameServer's "lobby" students), as the
// class server knows its room.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace PhoneApp
{
    public static class Irc
    {
        /// <summary>send API -> (IRCEventType code of the push, payload of the push from the sent JSON).</summary>
        static readonly Dictionary<string, (string key, Func<JsonObject, JsonNode> payload)> relays = new Dictionary<string, (string, Func<JsonObject, JsonNode>)>
        {
            ["app.sys.irc.chat"] = ("130", sent => new JsonObject
            {
                ["msg"] = (string)sent["msg"], ["chatType"] = (int?)sent["chatType"] ?? 0,
                ["stuId"] = ((int?)sent["stuId"] ?? 0).ToString(), ["name"] = Name((int?)sent["stuId"] ?? 0),
            }),
            ["app.sys.irc.like"] = ("10213", sent => new JsonObject
            {
                ["type"] = 1, ["likeType"] = (int?)sent["likeType"] ?? 1,
                ["fromStudent"] = Student(sent["fromStudent"]), ["toStudent"] = Student(sent["toStudent"]),
            }),
            ["app.sys.irc.coin"] = ("1000106", sent => sent),
            ["app.sys.irc.evalSuccess"] = ("1000107", sent => sent),
            ["app.sys.irc.frameSynchronize"] = ("100010215", sent => sent),
        };

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register()
        {
            foreach (var relay in relays)
            {
                string api = relay.Key;
                PhoneApp.answers[api] = data =>
                {
                    var sent = string.IsNullOrEmpty(data) ? new JsonObject() : JsonNode.Parse(data).AsObject();
                    var push = new JsonObject
                    {
                        ["key"] = relay.Value.key,
                        ["sender"] = PhoneApp.settings["stuId"]?.ToString() ?? "",
                        ["roomName"] = (string)sent["roomId"] ?? "",
                        ["sendTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(),
                        ["messageInfo"] = relay.Value.payload(sent)?.DeepClone(),
                    };
                    PhoneApp.PushNextFrame(api == "app.sys.irc.frameSynchronize" ? "app.app.api.ircFrameSync" : "app.app.api.ircMessage", push.ToJsonString());
                    return null;
                };
            }
        }

        static JsonObject Seed(int stuId) =>
            (GameServer.Server.State["lobby"]?["students"] as JsonArray)?.FirstOrDefault(s => (int?)s["stuId"] == stuId)?.AsObject();

        static string Name(int stuId) => (string)Seed(stuId)?["name"] ?? "";

        static JsonObject Student(JsonNode sent)
        {
            int id = (int?)sent?["stuId"] ?? 0;
            return new JsonObject { ["stuId"] = id, ["name"] = (string)sent?["name"] ?? Name(id), ["avtarIcon"] = (string)sent?["avtarIcon"] ?? "" };
        }
    }
}
