// Stand-in for the phone app's microphone side in the race: the voice recogniser (`app.bus.voiceRecoginze`: type 1
// starts reading a text, type 2 stops) answers with pushes of VoiceRecoginzeResult made from what the player says
// (`say`): a volume push while speaking, then the result with a score per word of the text (a character said
// scores high, one missed low); and the microphone permission (`app.sys.permission`, actionType 1), granted or
// denied as the launch settings say ("micPermission", default granted). A later change in the system settings is
// the player's `push app.sys.permission {"permissionType":202,"authorStatus":3,"actionType":2}`.
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;

namespace PhoneApp
{
    public static class Voice
    {
        const string Api = "app.bus.voiceRecoginze";
        /// <summary>The text being read (null when the recogniser is idle) and what was heard since it started.</summary>
        static string reading, heardText = "";

        [ModuleInitializer]
        internal static void Register()
        {
            PhoneApp.answers[Api] = data =>
            {
                var req = JsonNode.Parse(data).AsObject();
                if ((int?)req["type"] == 1)
                {
                    reading = (string)req["content"] ?? "";
                    heardText = "";
                }
                else if ((int?)req["type"] == 2 && reading != null)
                {
                    // A stop with the result wanted scores what was heard so far; a discarded one ends quietly.
                    bool discard = (bool?)req["discardResult"] ?? false;
                    string text = reading;
                    reading = null;
                    if (!discard) return Result(text, heardText);
                }
                return null;
            };
            PhoneApp.heard += said =>
            {
                if (reading == null) return;
                heardText += said;
                PhoneApp.Push(Api, new JsonObject { ["type"] = 1, ["volume"] = 60, ["content"] = "" }.ToJsonString());
                // The recogniser ends by itself once every character of the text has been heard.
                if (Words(reading).All(w => heardText.Contains(w)))
                {
                    string text = reading;
                    reading = null;
                    PhoneApp.PushNextFrame(Api, Result(text, heardText));
                }
            };
            PhoneApp.answers["app.sys.permission"] = data =>
            {
                var req = JsonNode.Parse(data).AsObject();
                if ((int?)req["actionType"] != 1) return null;
                bool granted = PhoneApp.Setting("micPermission", true);
                return new JsonObject { ["permissionType"] = (int?)req["permissionType"] ?? 0, ["authorStatus"] = granted ? 3 : 2, ["actionType"] = 1 }.ToJsonString();
            };
        }

        /// <summary>The words of a text as the recogniser scores them: its characters, punctuation and spaces left out.</summary>
        static string[] Words(string text) =>
            text.Where(c => char.IsLetterOrDigit(c)).Select(c => c.ToString()).ToArray();

        static string Result(string text, string said)
        {
            var words = Words(text);
            var nbest = new JsonArray(words.Select(w => (JsonNode)new JsonObject { ["word"] = w, ["score"] = said.Contains(w) ? 90 : 20 }).ToArray());
            int total = words.Length == 0 ? 0 : (int)Math.Round(words.Average(w => said.Contains(w) ? 90.0 : 20.0));
            int integrity = words.Length == 0 ? 0 : 100 * words.Count(w => said.Contains(w)) / words.Length;
            var content = new JsonObject
            {
                ["pron_score"] = total, ["nbest"] = nbest, ["total_score"] = total, ["cont_score"] = total,
                ["integrity"] = integrity, ["speech_duration"] = said.Length, ["volume"] = said.Length > 0 ? 60 : 0, ["new_sen_idx"] = 0,
            };
            return new JsonObject
            {
                ["volume"] = 0, ["type"] = 2, ["content"] = text,
                ["recResult"] = new JsonObject { ["errCode"] = 0, ["finish"] = true, ["asr_content"] = content, ["testId"] = "" },
            }.ToJsonString();
        }
    }
}
