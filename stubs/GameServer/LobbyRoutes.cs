// Stand-in for the game server's before-class lobby paths (student domain): the class report, the task times, the
// reward box, the red-envelope rain's settlement and the class-switch compensation. Answers from the "lobby" seed
// (lobby.json: the students, and per class its times, box, rain and compensation) and the request. A class's
// clock starts at its first request: each task's startIn (seconds) becomes its timeStamp then. Opening the box,
// settling a rain and taking the compensation add the rewards to the student's honours (planHonours of the report)
// and can be done once.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class LobbyRoutes
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register()
        {
            Server.routes["/puzzle/preGame/pet/report"] = req => Report(req, true);
            Server.routes["/puzzle/pregame/honour/getTaskInfos"] = req => Report(req, false);
            Server.routes["/puzzle/pregame/honour/signbox"] = SignBox;
            Server.routes["/puzzle/pregame/honour/petChange"] = PetChange;
            Server.routes["/puzzle/pregame/honour/honourCompensate"] = Compensate;
        }

        static JsonObject Lobby => Server.State["lobby"].AsObject();
        static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        /// <summary>The class of the request and the student in it; false when either is unknown.</summary>
        static bool Find(JsonObject req, out JsonObject cls, out JsonObject stu)
        {
            cls = Lobby["classes"][Server.Int(req, "classId").ToString()] as JsonObject;
            int id = Server.Int(req, "stuId");
            stu = Lobby["students"].AsArray().Select(s => s.AsObject()).FirstOrDefault(s => Server.Int(s, "stuId") == id);
            if (cls == null || stu == null) return false;
            if (cls["clock0"] == null) cls["clock0"] = Now;
            return true;
        }

        /// <summary>A student as the class reports it: gameStatus 1 while in the class's "racing" list.</summary>
        static JsonObject Student(JsonObject cls, int id)
        {
            var s = Lobby["students"].AsArray().First(x => Server.Int(x.AsObject(), "stuId") == id).DeepClone().AsObject();
            bool racing = cls["racing"]?.AsArray().Any(r => (int)r == id) == true;
            s["gameStatus"] = racing ? 1 : 0;
            s["gameStartTimeStamp"] = racing ? (long)cls["clock0"] : 0;
            foreach (var key in new[] { "batchId", "randomSeatIndex" }) s[key] ??= 0;
            s["isRobert"] ??= false;
            s["isNewStu"] = false;
            return s;
        }

        static JsonArray Tasks(JsonObject cls, string key)
        {
            long clock0 = (long)cls["clock0"], now = Now;
            var list = new JsonArray();
            foreach (var t in cls[key].AsArray())
            {
                long stamp = clock0 + Server.Int(t.AsObject(), "startIn");
                list.Add(new JsonObject
                {
                    ["taskType"] = Server.Int(t.AsObject(), "taskType"), ["taskName"] = (string)t["taskName"],
                    ["configId"] = Server.Int(t.AsObject(), "configId"), ["timeStamp"] = stamp, ["coutdown"] = stamp - now,
                });
            }
            return list;
        }

        static JsonArray Honours(int stuId) =>
            (Lobby["honours"] ??= new JsonObject()).AsObject()[stuId.ToString()] as JsonArray ?? new JsonArray();

        /// <summary>Adds rewards (RewordInfo: resourceId as text, num) to the student's honours.</summary>
        static void AddHonours(int stuId, JsonArray rewards)
        {
            var honours = Honours(stuId);
            foreach (var r in rewards)
            {
                int res = int.Parse((string)r["resourceId"]), num = Server.Int(r.AsObject(), "num");
                var h = honours.FirstOrDefault(x => Server.Int(x.AsObject(), "resourceId") == res);
                if (h == null) honours.Add(new JsonObject { ["resourceId"] = res, ["num"] = num });
                else h["num"] = Server.Int(h.AsObject(), "num") + num;
            }
            Lobby["honours"][stuId.ToString()] = honours;
        }

        /// <summary>Done-once marks per class and student: "box", "compensation", "rain&lt;index&gt;".</summary>
        static bool Mark(JsonObject cls, int stuId, string what)
        {
            var done = (cls["done"] ??= new JsonObject()).AsObject();
            string key = stuId + ":" + what;
            if (done[key] != null) return false;
            done[key] = true;
            return true;
        }

        static bool Done(JsonObject cls, int stuId, string what) => cls["done"]?[stuId + ":" + what] != null;

        /// <summary>mainpetreport_sc: the whole report, or (getTaskInfos) only the task times.</summary>
        static JsonNode Report(JsonObject req, bool whole)
        {
            if (!Find(req, out var cls, out var stu)) return Server.Fail("no such class or student");
            var times = new JsonObject { ["tipTask"] = Tasks(cls, "tipTask"), ["redTask"] = Tasks(cls, "redTask") };
            if (!whole) return Server.Ok(new JsonObject { ["taskStartTimes"] = times });
            int me = Server.Int(stu, "stuId");
            var game = cls["gameConfig"].DeepClone().AsObject();
            int next = Server.Int(game, "nextStartIn");
            game.Remove("nextStartIn");
            game["gameNextStartTimeStamp"] = next > 0 ? (long)cls["clock0"] + next : 0;
            game["gameStopTimeStamp"] = 0;
            var mine = Student(cls, me);
            if (Server.Int(mine, "gameStatus") == 1) RaceClock.Told((long)mine["gameStartTimeStamp"], Server.Int(game, "gameWaitTime"));
            var all = new JsonArray(Lobby["students"].AsArray().Select(s => (JsonNode)Student(cls, Server.Int(s.AsObject(), "stuId"))).ToArray());
            var team = cls["teamIds"].DeepClone();
            long classStart = (long)cls["clock0"] + Server.Int(cls["tipTask"].AsArray().FirstOrDefault(t => Server.Int(t.AsObject(), "taskType") == 2)?.AsObject() ?? new JsonObject(), "startIn");
            return Server.Ok(new JsonObject
            {
                ["stuInfo"] = mine,
                ["teamIds"] = team,
                ["currentTop"] = new JsonArray(cls["currentTop"].AsArray().Select(id => (JsonNode)Student(cls, (int)id)).ToArray()),
                ["allStuInfo"] = all,
                ["taskStartTimes"] = times,
                ["planHonours"] = Honours(me).DeepClone(),
                ["redConfig"] = cls["redConfig"].DeepClone(),
                ["gameConfig"] = game,
                ["boxState"] = Server.Int(cls, "boxState") == 1 || Done(cls, me, "box") ? 1 : 0,
                ["nowTime"] = Now,
                ["roomId"] = (string)cls["roomId"],
                ["curCutDownTimeStamp"] = Math.Max(0, classStart - Now),
                ["rankList"] = team.DeepClone(),
            });
        }

        /// <summary>mainpetsignbox_sc: the class's box rewards, once per student.</summary>
        static JsonNode SignBox(JsonObject req)
        {
            if (!Find(req, out var cls, out var stu)) return Server.Fail("no such class or student");
            int me = Server.Int(stu, "stuId");
            if (Server.Int(cls, "boxState") == 1 || !Mark(cls, me, "box")) return Server.Fail("the box is already open");
            var box = cls["box"].DeepClone().AsArray();
            AddHonours(me, box);
            return Server.Ok(new JsonObject { ["boxList"] = box });
        }

        /// <summary>PetChangeResp: the rain of task index settled with what was caught, once per rain.</summary>
        static JsonNode PetChange(JsonObject req)
        {
            if (!Find(req, out var cls, out var stu)) return Server.Fail("no such class or student");
            int me = Server.Int(stu, "stuId"), index = Server.Int(req, "index");
            if (index < 0 || index >= cls["redTask"].AsArray().Count) return Server.Fail("no such rain");
            if (!Mark(cls, me, "rain" + index)) return Server.Fail("this rain is already settled");
            AddHonours(me, req["rewordInfos"]?.AsArray() ?? new JsonArray());
            return Server.Ok(new JsonObject { ["success"] = true });
        }

        /// <summary>HonourCompensateResp: the class's compensation rewards the first time, then none.</summary>
        static JsonNode Compensate(JsonObject req)
        {
            if (!Find(req, out var cls, out var stu)) return Server.Fail("no such class or student");
            int me = Server.Int(stu, "stuId");
            var box = Mark(cls, me, "compensation") ? cls["compensation"].DeepClone().AsArray() : new JsonArray();
            AddHonours(me, box);
            return Server.Ok(new JsonObject { ["boxList"] = box });
        }
    }
}
