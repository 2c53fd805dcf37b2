// Stand-in for the phone app that hosts the game (the native side behind NativeManager): a component on the
// GameObject "ApplicationQuit" that takes the game's Unity2Native calls and answers a frame later with
// SendMessage("NativeMessage", {"Index","API","Result"}) to NativeManager's object, the index echoed and Result a
// JSON string. It answers the launch data from its settings, ends the run on close, prints everything else, and
// turns the player's `push <api> <json>` into a message from the app. Other APIs are answered by the handlers
// registered in `answers`.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace PhoneApp
{
    public class PhoneApp : MonoBehaviour
    {
        /// <summary>The launch settings: the app's launch data (stuId, sceneName...) and the stand-in's own keys.</summary>
        public static JsonObject settings = new JsonObject();
        /// <summary>API -> (Data -> Result, or null for no answer). The lifecycle start is answered from the settings.</summary>
        public static readonly Dictionary<string, Func<string, string>> answers = new Dictionary<string, Func<string, string>>
        {
            ["app.api.lifeCycle.start"] = data => Setting("answerStart", true) ? settings.ToJsonString() : null,
            ["api.httpclient.request"] = data =>
            {
                var request = JsonNode.Parse(data).AsObject();
                return GameServer.Server.Handle((string)request["url"], (string)request["data"]);
            },
        };

        /// <summary>What the microphone hears: the player's `say <text>` (for speech-to-text and the voice recogniser).</summary>
        public static event Action<string> heard;

        static readonly List<(int frame, string json)> outbox = new List<(int, string)>();

        /// <summary>The Index of the request being answered (for answers given later through Reply).</summary>
        public static string requestIndex;

        /// <summary>A later answer to the request of that index, delivered on the next frame.</summary>
        public static void Reply(string index, string api, string result) => outbox.Add((Time.frameCount, Message(index, api, result)));

        public static void Load(string settingsJson) => settings = JsonNode.Parse(settingsJson).AsObject();

        public static bool Setting(string key, bool fallback) =>
            settings.TryGetPropertyValue(key, out var v) && v != null ? v.GetValue<bool>() : fallback;

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
            Player.commands["push"] = rest =>
            {
                int sp = rest.IndexOf(' ');
                Push(sp < 0 ? rest : rest.Substring(0, sp), sp < 0 ? "{}" : rest.Substring(sp + 1));
            };
            Player.commands["say"] = rest =>
            {
                Console.WriteLine("[app] heard \"" + rest + "\"");
                heard?.Invoke(rest);
            };
        }

        /// <summary>A message the app sends of itself (Index "-1"), delivered at once.</summary>
        public static void Push(string api, string result)
        {
            Console.WriteLine("[app] push " + api + " " + result);
            if (api == "app.app.api.ircMessage") GameServer.RaceClock.Forwarded(JsonNode.Parse(result));
            Deliver(Message("-1", api, result));
        }

        /// <summary>A message the app sends of itself on the next frame (as the class server relays a room message).</summary>
        public static void PushNextFrame(string api, string result)
        {
            Console.WriteLine("[app] push " + api + " " + result);
            outbox.Add((Time.frameCount, Message("-1", api, result)));
        }

        private void Unity2Native(string json)
        {
            var msg = JsonNode.Parse(json).AsObject();
            string index = (string)msg["Index"], api = (string)msg["API"], data = (string)msg["Data"];
            Console.WriteLine("[app] <- " + api + (string.IsNullOrEmpty(data) ? "" : " " + data));
            if (api == "app.api.lifeCycle.close")
            {
                Console.WriteLine("[app] the game closed; the run ends");
                Application.Quit();
                return;
            }
            requestIndex = index;
            if (answers.TryGetValue(api, out var answer))
            {
                string result = answer(data);
                if (result != null) outbox.Add((Time.frameCount, Message(index, api, result)));
            }
        }

        private void Update()
        {
            foreach (var m in outbox.ToArray())
            {
                if (m.frame >= Time.frameCount) continue;
                outbox.Remove(m);
                Deliver(m.json);
            }
        }

        static string Message(string index, string api, string result) =>
            new JsonObject { ["Index"] = index, ["API"] = api, ["Result"] = result }.ToJsonString();

        static void Deliver(string json)
        {
            var native = GameObject.Find("NativeManager");
            if (native == null) Console.WriteLine("[app] no NativeManager to answer: " + json);
            else native.SendMessage("NativeMessage", json);
        }
    }
}
