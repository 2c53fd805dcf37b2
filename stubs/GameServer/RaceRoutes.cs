// Stand-in for the game server's boat-race paths (scene RaceThrough): the race material (topics, map, speed rules,
// coins already eaten), the coin reports, the voice-score report, the finisher's game record and the final rank
// list, answered from the seed "race" (race.json), the team of the class in the lobby seed (lobby.json) and the
// requests; reports change the state they name.
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using UnityEngine;

namespace GameServer
{
    public static class RaceRoutes
    {
        static bool overridden;
        /// <summary>The race's state: the seed, with the keys of the launch settings' "race" object laid over it once.</summary>
        public static JsonObject Race
        {
            get
            {
                var race = Server.State["race"].AsObject();
                if (!overridden && PhoneApp.PhoneApp.settings["race"] is JsonObject changes)
                    foreach (var kv in changes) race[kv.Key] = kv.Value?.DeepClone();
                overridden = true;
                return race;
            }
        }

        [ModuleInitializer]
        internal static void Register()
        {
            Server.routes["/puzzle/preGame/getMaterialInfo"] = Material;
            Server.routes["/puzzle/preGame/reportStudyCoins"] = ReportStudyCoins;
            Server.routes["/puzzle/preGame/reportEatenCoins"] = ReportEatenCoins;
            Server.routes["/puzzle/preGame/reportScore"] = ReportScore;
            Server.routes["/puzzle/preGame/getGameRecord"] = GameRecord;
            Server.routes["/puzzle/preGame/getRankList"] = RankList;
        }

        /// <summary>The team of the request's class: the lobby's class "teamIds" (GameServer's "lobby" seed), as students.</summary>
        static JsonNode[] Team(JsonObject req)
        {
            var lobby = Server.State["lobby"];
            var ids = lobby?["classes"]?[req["classId"]?.ToString() ?? ""]?["teamIds"]?.AsArray();
            if (ids == null) return new JsonNode[0];
            return ids.Select(id => lobby["students"].AsArray().FirstOrDefault(s => (int)s["stuId"] == (int)id)).Where(s => s != null).ToArray();
        }

        static JsonNode Member(JsonObject req) => Team(req).FirstOrDefault(s => (int)s["stuId"] == ((int?)req["stuId"] ?? 0));

        static JsonNode Material(JsonObject req)
        {
            if (Member(req) == null) return Server.Fail("no race for student " + req["stuId"]);
            var m = Race["material"].AsObject();
            return Server.Ok(new JsonObject
            {
                ["topicList"] = m["topicList"].DeepClone(),
                ["mapInfos"] = (string)m["mapInfos"],
                ["mapId"] = (int)m["mapId"],
                ["postCharacter"] = (string)m["postCharacter"],
                // The game reads both rules as JSON text.
                ["speedRule"] = m["speedRule"].ToJsonString(),
                ["petSpeedRule"] = m["petSpeedRule"].ToJsonString(),
                ["coinNames"] = Race["eatenCoins"].DeepClone(),
            });
        }

        static JsonNode ReportStudyCoins(JsonObject req)
        {
            string stu = req["stuId"].ToString();
            int sum = req["list"]?.AsArray().Sum(c => (int)c["num"]) ?? 0;
            var coins = Race["coins"].AsObject();
            coins[stu] = ((int?)coins[stu] ?? 0) + sum;
            return Server.Ok(new JsonObject { ["coins"] = (int)coins[stu] });
        }

        static JsonNode ReportEatenCoins(JsonObject req)
        {
            var eaten = Race["eatenCoins"].AsArray();
            foreach (var name in req["coinNames"]?.AsArray() ?? new JsonArray())
                if (!eaten.Any(e => (string)e == (string)name)) eaten.Add((string)name);
            return Server.Ok(new JsonObject { ["coinNames"] = eaten.DeepClone() });
        }

        static JsonNode ReportScore(JsonObject req)
        {
            // true fails every report; a number fails that many reports, then they succeed.
            var fails = Race["reportScoreFails"].AsValue();
            if (fails.TryGetValue(out bool always) ? always : (int)fails > 0)
            {
                if (!fails.TryGetValue(out always)) Race["reportScoreFails"] = (int)fails - 1;
                return Server.Fail("score not saved");
            }
            if (Member(req) == null) return Server.Fail("no race for student " + req["stuId"]);
            Race["scores"].AsArray().Add(req.DeepClone());
            return Server.Ok(null);
        }

        /// <summary>The finisher's record: passes and words from the scores reported, time since the race began.</summary>
        static JsonNode GameRecord(JsonObject req)
        {
            int stuId = (int?)req["stuId"] ?? 0;
            if (Member(req) == null) return Server.Fail("no race for student " + stuId);
            var records = Race["records"].AsArray();
            var rec = records.FirstOrDefault(r => (int)r["stuId"] == stuId)?.AsObject();
            if (rec == null)
            {
                var passed = Race["scores"].AsArray().Where(s => (int)s["stuId"] == stuId && (int)s["totalScore"] >= 60)
                    .Select(s => (int)s["topicId"]).Distinct().ToList();
                var topics = Race["material"]["topicList"].AsArray();
                int words = passed.Sum(id => ((string)topics.First(t => (int)t["id"] == id)["contentHanZi"]).Length);
                rec = new JsonObject
                {
                    ["stuId"] = stuId, ["usedTime"] = RaceClock.UsedTime(Race),
                    ["wordCount"] = words, ["passNum"] = passed.Count, ["finishType"] = (int?)req["finishType"] ?? 1,
                };
                records.Add(rec);
            }
            var record = rec.DeepClone().AsObject();
            record.Remove("stuId");
            record["rank"] = records.IndexOf(rec) + 1;
            return Server.Ok(new JsonObject { ["matchRecord"] = record });
        }

        /// <summary>The team ranked: finishers in finish order, then the others unfinished; rewards by rank.</summary>
        static JsonNode RankList(JsonObject req)
        {
            if (Member(req) == null) return Server.Fail("no race for student " + req["stuId"]);
            var records = Race["records"].AsArray();
            var rewards = Race["rewardsByRank"].AsArray();
            var ordered = Team(req)
                .OrderBy(s => { int i = records.ToList().FindIndex(r => (int)r["stuId"] == (int)s["stuId"]); return i < 0 ? int.MaxValue : i; })
                .ThenBy(s => (int)s["sortId"]).ToList();
            var list = new JsonArray();
            for (int i = 0; i < ordered.Count; i++)
            {
                var s = ordered[i];
                var rec = records.FirstOrDefault(r => (int)r["stuId"] == (int)s["stuId"]);
                list.Add(new JsonObject
                {
                    ["usedTime"] = (int?)rec?["usedTime"] ?? 0, ["wordCount"] = (int?)rec?["wordCount"] ?? 0,
                    ["passNum"] = (int?)rec?["passNum"] ?? 0, ["finishType"] = rec == null ? 0 : (int)rec["finishType"],
                    ["rank"] = i + 1,
                    ["stuInfo"] = new JsonObject { ["name"] = (string)s["name"], ["avtarIcon"] = (string)s["avtarIcon"],
                        ["petResourceId"] = (int)s["petInfo"]["resourceId"], ["stuId"] = (int)s["stuId"] },
                    ["rewardList"] = rewards[Math.Min(i, rewards.Count - 1)].DeepClone(),
                });
            }
            return Server.Ok(new JsonObject { ["total"] = list.Count, ["list"] = list });
        }
    }

    /// <summary>The race's start on the game's clock (Time.realtimeSinceStartup): the class's gameStartTimeStamp plus
    /// gameWaitTime (unix seconds) that the team is given, that far ahead of the moment it is given, as the game counts
    /// its wait.</summary>
    public static class RaceClock
    {
        public static void Told(long gameStartTimeStamp, int gameWaitTime)
        {
            var race = RaceRoutes.Race;
            long startsAt = gameStartTimeStamp + gameWaitTime;
            if ((long?)race["startsAt"] == startsAt) return;
            race["startsAt"] = startsAt;
            race["startTime"] = (double)Time.realtimeSinceStartup + (startsAt - DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        }

        /// <summary>A room message the app forwards: the race start (IRC 10214) of the student's group gives the start.</summary>
        public static void Forwarded(JsonNode message)
        {
            var info = message?["messageInfo"];
            int me = Server.Int(PhoneApp.PhoneApp.settings, "stuId");
            if (message?["key"]?.ToString() == "10214" && info?["stuList"]?.AsArray().Any(s => Server.Int(s, "stuId") == me) == true)
                Told((long)info["gameStartTimeStamp"], Server.Int(info, "gameWaitTime"));
        }

        /// <summary>Whole seconds on the game's clock since the race began; 0 before it or when no start was given.</summary>
        public static int UsedTime(JsonObject race) =>
            race["startTime"] == null ? 0 : (int)Math.Max(0, Time.realtimeSinceStartup - (double)race["startTime"]);
    }
}
