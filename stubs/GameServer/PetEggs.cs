// Stand-in for the game server's egg paths (domain .../pet): the eggs of the backpack (EggBackpack), incubating
// (one at a time), speeding up with energy (40 a day), breaking a hatched egg (a new pet, or a gem of its line for a
// line already owned) and compounding 50 fragments into a new egg, answered from the "pet" part of the seed
// (pet.json) and the request, in the shape of ballsincubate_sc, ballsaccelerated_sc, eggbreak_sc and eggcompound_sc.
// Egg status: 1 waiting, 2 incubating, 3 hatched. An incubating egg hatches by time: it started at "hatch_start"
// (seconds on the server's clock; negative = before the run) and needs hatch_condition_day days less the days sped
// up. The server's clock is the run's (the player's simulated seconds), so a `wait` moves it as it moves the game.
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class PetEggs
    {
        static JsonObject PetState => PetRoutes.PetState;
        static JsonArray Eggs => PetState["eggs"].AsArray();

        [ModuleInitializer]
        internal static void Register()
        {
            var r = Server.routes;
            r["/pet/v1/balls/incubate"] = Incubate;
            r["/pet/v1/balls/accelerated"] = Accelerate;
            r["/pet/v1/user/egg/break"] = Break;
            r["/pet/v1/user/egg/compound"] = Compound;
        }

        public static JsonNode Find(int id) => Eggs.FirstOrDefault(e => Server.Int(e, "egg_id") == id);

        static double Now => UnityEngine.Time.realtimeSinceStartup;

        /// <summary>An egg as the backpack lists it, its time left (whole hours, rounded up) brought up to the clock.</summary>
        public static JsonNode Egg(JsonNode e)
        {
            if (Server.Int(e, "status") == 2)
            {
                double left = (double)e["hatch_start"] + (Server.Int(e, "hatch_condition_day") - Server.Int(e, "accelerated_day")) * 86400.0 - Now;
                int hours = System.Math.Max(0, (int)System.Math.Ceiling(left / 3600));
                e["hatch_day"] = hours / 24;
                e["hatch_hour"] = hours % 24;
                if (hours == 0) e["status"] = 3;
            }
            var egg = e.DeepClone().AsObject();
            egg.Remove("hatch_start");
            egg["hatch_title"] = Title(e);
            return egg;
        }

        static string Title(JsonNode e) => Server.Int(e, "status") != 2 ? "" :
            "还需" + (Server.Int(e, "hatch_day") > 0 ? Server.Int(e, "hatch_day") + "天" : "") + (Server.Int(e, "hatch_hour") > 0 ? Server.Int(e, "hatch_hour") + "小时" : "");

        /// <summary>The egg in the shape of ballsincubate_sc_Data / ballsaccelerated_sc's Data.</summary>
        static JsonObject State(JsonNode e) => new JsonObject
        {
            ["ball_id"] = Server.Int(e, "egg_id"), ["stu_id"] = Server.Int(PetState, "stu_id"), ["background_color_id"] = Server.Int(e, "background_color_id"),
            ["arabesques_id"] = Server.Int(e, "arabesques_id"), ["arabesques_shape_id"] = Server.Int(e, "arabesques_shape_id"), ["status"] = Server.Int(e, "status"),
            ["accelerated_day"] = Server.Int(e, "accelerated_day"), ["hatch_day"] = Server.Int(e, "hatch_day"), ["hatch_condition_day"] = Server.Int(e, "hatch_condition_day"),
            ["hatch_hour"] = Server.Int(e, "hatch_hour"), ["hatch_title"] = Title(e),
        };

        static JsonNode Incubate(JsonObject q)
        {
            var fail = PetRoutes.Student(q);
            if (fail != null) return fail;
            var egg = Find(Server.Int(q, "ball_id"));
            foreach (var e in Eggs) Egg(e);
            if ((bool)PetState["hatch_limit"]) return Server.Fail("已获得所有学伴精灵，暂不可孵化");
            if (Eggs.Any(e => Server.Int(e, "status") == 2)) return Server.Fail("不能同时孵化多个蛋");
            if (egg == null || Server.Int(egg, "status") != 1) return Server.Fail("这个蛋不能孵化");
            egg["status"] = 2;
            egg["hatch_start"] = Now;
            Egg(egg);
            return Server.Ok(State(egg));
        }

        /// <summary>action_num days off the hatching, 40 energy each (the energy id is the request's resource_id).</summary>
        static JsonNode Accelerate(JsonObject q)
        {
            var fail = PetRoutes.Student(q);
            if (fail != null) return fail;
            var egg = Find(Server.Int(q, "ball_id"));
            if (egg != null) Egg(egg);
            int n = Server.Int(q, "action_num"), energy = Server.Int(q, "resource_id");
            if (egg == null || Server.Int(egg, "status") != 2) return Server.Fail("这个蛋不在孵化中");
            if (n < 1 || n > Server.Int(egg, "hatch_day") + (Server.Int(egg, "hatch_hour") > 0 ? 1 : 0)) return Server.Fail("加速天数不对");
            if (PetRoutes.Count(energy) < 40 * n) return Server.Fail("能量不足");
            PetRoutes.AddProp(energy, -40 * n);
            egg["accelerated_day"] = Server.Int(egg, "accelerated_day") + n;
            Egg(egg);
            var state = State(egg);
            state["remain_energy"] = PetRoutes.Count(energy);
            state["cost_energy"] = 40 * n;
            return Server.Ok(state);
        }

        /// <summary>Type 1: a new pet of the egg's line; 2: the line is owned, a gem of it instead; 3: not hatched yet.</summary>
        static JsonNode Break(JsonObject q)
        {
            var fail = PetRoutes.Student(q);
            if (fail != null) return fail;
            var egg = Find(Server.Int(q, "egg_id"));
            if (egg == null) return Server.Fail("没有这个蛋");
            Egg(egg);
            if (Server.Int(egg, "status") != 3) return Server.Ok(new JsonObject { ["type"] = 3 });
            int pet = (int)PetState["egg_kinds"][Server.Int(egg, "background_color_id").ToString()];
            var line = PetState["lines"].AsObject().First(l => l.Value["stages"].AsArray().Any(s => (int)s == pet)).Value;
            Eggs.Remove(egg);
            if (PetState["pets"].AsArray().Any(p => line["stages"].AsArray().Any(s => (int)s == Server.Int(p, "resource_id"))))
            {
                int gem = (int)line["gem"];
                PetRoutes.AddProp(gem, 1);
                return Server.Ok(new JsonObject { ["type"] = 2, ["jem_info"] = new JsonObject { ["resource_id"] = gem, ["count"] = 1, ["pet_resource_id"] = pet } });
            }
            int id = PetState["pets"].AsArray().Max(p => Server.Int(p, "pet_id")) + 1;
            var info = new JsonObject { ["pet_id"] = id, ["resource_id"] = pet, ["is_new"] = true, ["is_show"] = 0, ["star"] = 1, ["stage_level"] = 0,
                ["exp"] = 0, ["level"] = 1, ["eq_info"] = new JsonArray(new JsonObject { ["resource_id"] = 4000005, ["dress_type"] = 9, ["is_show"] = 1 }) };
            PetState["pets"].AsArray().Add(info);
            var reply = info.DeepClone();
            reply["status"] = 1;
            return Server.Ok(new JsonObject { ["type"] = 1, ["pet_info"] = reply });
        }

        /// <summary>50 fragments make a new waiting egg, of the kind after the last egg made, with an id never given before.</summary>
        static JsonNode Compound(JsonObject q)
        {
            var fail = PetRoutes.Student(q);
            if (fail != null) return fail;
            if (PetRoutes.Count(1000004) < 50) return Server.Fail("碎片数量不足");
            PetRoutes.AddProp(1000004, -50);
            var kinds = PetState["egg_kinds"].AsObject().Select(k => int.Parse(k.Key)).ToList();
            int kind = (Server.Int(PetState, "eggs_made") % kinds.Count) + 1, id = Eggs.Select(e => Server.Int(e, "egg_id")).Append(Server.Int(PetState, "last_egg_id")).Max() + 1;
            PetState["eggs_made"] = Server.Int(PetState, "eggs_made") + 1;
            PetState["last_egg_id"] = id;
            var egg = new JsonObject { ["egg_id"] = id, ["background_color_id"] = 5000000 + kind, ["arabesques_id"] = 5000100 + kind, ["arabesques_shape_id"] = kind,
                ["status"] = 1, ["hatch_condition_day"] = 1 + 2 * kind, ["accelerated_day"] = 0, ["hatch_day"] = 1 + 2 * kind, ["hatch_hour"] = 0, ["is_new"] = true };
            Eggs.Add(egg);
            return Server.Ok(new JsonObject { ["egg_id"] = id, ["status"] = 1, ["arabesques_shape_id"] = kind, ["arabesques_id"] = 5000100 + kind,
                ["background_color_id"] = 5000000 + kind, ["accelerated_day"] = 0, ["debris"] = PetRoutes.Count(1000004), ["pet_id"] = 0 });
        }
    }
}
