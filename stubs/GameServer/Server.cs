// Stand-in for the game's server, in process: the phone app hands it each `api.httpclient.request` (url and
// request JSON) and returns its reply body. Each path the game calls has a route (registered by the area files of
// this folder) that answers in the shape of the game's reply class, from the seed data (the *.json files of this
// folder, embedded, merged into one state) and the request; a request that changes something changes the state,
// so the next read shows it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class Server
    {
        /// <summary>path (as the game names it, e.g. "/v1/resource/get") -> request -> the whole reply.</summary>
        public static readonly Dictionary<string, Func<JsonObject, JsonNode>> routes = new Dictionary<string, Func<JsonObject, JsonNode>>();

        static JsonObject state;
        /// <summary>The server's data: the seed files merged, then changed by the requests.</summary>
        public static JsonObject State => state ??= LoadSeed();

        static JsonObject LoadSeed()
        {
            var all = new JsonObject();
            var asm = Assembly.GetExecutingAssembly();
            foreach (var name in asm.GetManifestResourceNames())
            {
                if (!name.EndsWith(".json")) continue;
                using var reader = new StreamReader(asm.GetManifestResourceStream(name));
                foreach (var kv in JsonNode.Parse(reader.ReadToEnd()).AsObject())
                    all[kv.Key] = kv.Value?.DeepClone();
            }
            return all;
        }

        /// <summary>Answers one request: the route whose path ends the url's path, else a failure.</summary>
        public static string Handle(string url, string body)
        {
            string path = url.Contains("://") ? new Uri(url).AbsolutePath : url;
            string best = null;
            foreach (var r in routes.Keys)
                if (path.EndsWith(r, StringComparison.Ordinal) && (best == null || r.Length > best.Length)) best = r;
            var request = string.IsNullOrEmpty(body) ? new JsonObject() : JsonNode.Parse(body) as JsonObject ?? new JsonObject();
            string reply = best == null ? Fail("no such path: " + path).ToJsonString() : routes[best](request).ToJsonString();
            Console.WriteLine("[server] " + path + " " + (string.IsNullOrEmpty(body) ? "{}" : body) + " -> " + reply);
            return reply;
        }

        /// <summary>The number under key in a seed or request object; 0 when it is absent.</summary>
        public static int Int(JsonNode n, string key) => n?[key] == null ? 0 : (int)n[key];

        public static JsonObject Ok(JsonNode data) => new JsonObject { ["stat"] = 1, ["code"] = 0, ["msg"] = "ok", ["data"] = data };
        public static JsonObject Fail(string msg) => new JsonObject { ["stat"] = 0, ["code"] = 1, ["msg"] = msg };
    }
}
