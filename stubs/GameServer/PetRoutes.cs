// Stand-in for the game server's pet paths (domain .../pet): the resource table, the backpack, new flags, the
// guide steps, feeding and evolving, the shown pet, the play-time limit and the dress-up shop, answered from the
// "pet" part of the seed (pet.json) and the request, in the shape of the game's reply classes (resource_sc,
// backpack_sc, statuschange_sc, onboardingget_sc, petattribute_sc, petshow_sc, onlinelimit_sc, personalinfo_sc,
// mallslist_sc, attributeequip_sc). Image paths of the seed
// point at blank.png of this folder.
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class PetRoutes
    {
        public static JsonObject PetState => Server.State["pet"].AsObject();
        static JsonArray Table(string key) => PetState[key].AsArray();

        [ModuleInitializer]
        internal static void Register()
        {
            var r = Server.routes;
            r["/pet/v1/resource/get"] = Resources;
            r["/pet/v1/user/backpack/get"] = q => Student(q) ?? Server.Ok(Backpack());
            r["/pet/v1/user/backpack/status/change"] = StatusChange;
            r["/pet/v1/user/onboarding/get"] = q => Student(q) ?? Server.Ok(new JsonObject { ["unfinished_onboardings"] = Table("onboarding").DeepClone() });
            r["/pet/v1/user/onboarding/report"] = Report;
            r["/pet/v1/pet/attribute"] = Attribute;
            r["/pet/v1/pet/show"] = Show;
            r["/pet/v1/resource/indulge"] = q => Server.Ok(new JsonObject { ["is_indulge"] = Server.Int(PetState, "is_indulge") });
            r["/pet/v1/malls/personal/info"] = q => Student(q) ?? Server.Ok(ShopInfo());
            r["/pet/v1/malls/list"] = q => Student(q) ?? MallsList();
            r["/pet/v1/malls/personal/buy"] = Buy;
            r["/pet/v1/attribute/equip"] = Equip;
            r["/pet/v1/equip/unload"] = Unload;
        }

        static JsonObject Shop => PetState["shop"].AsObject();
        static JsonNode Resource(int id) => Table("resources").FirstOrDefault(x => Server.Int(x, "resource_id") == id);
        static bool Owned(int id) => id == 4000005 || Count(id) > 0;

        static JsonObject ShopInfo() => new JsonObject { ["stu_id"] = Server.Int(PetState, "stu_id"), ["allow_buy_time"] = Server.Int(Shop, "allow_buy_time"), ["price"] = Count(1000003) };

        /// <summary>The shop's items in two lists (stages, light plates), as Datum with the resource's detail as extra.</summary>
        static JsonNode MallsList()
        {
            var lists = new JsonArray();
            foreach (int dress in new[] { 9, 8 })
            {
                var items = new JsonArray();
                foreach (var id in Shop["items"].AsArray().Select(x => (int)x))
                {
                    var res = Resource(id);
                    if (res == null || Server.Int(res, "dress_type") != dress) continue;
                    var detail = res["detail"].DeepClone().AsObject();
                    detail["unity_equipment_iconPath"] = Image((string)detail["unity_equipment_iconPath"]);
                    detail["unity_equipment_prefabPath"] = Image((string)detail["unity_equipment_prefabPath"]);
                    items.Add(new JsonObject { ["resource_id"] = id, ["type"] = res["resource_type"].DeepClone(), ["name"] = res["name"].DeepClone(),
                        ["price"] = res["price"].DeepClone(), ["extra"] = detail.ToJsonString(), ["dress_type"] = dress });
                }
                lists.Add(new JsonObject { ["data"] = items, ["count"] = items.Count });
            }
            return Server.Ok(new JsonObject { ["list"] = lists, ["count"] = lists.Count });
        }

        /// <summary>Buys a shop item: one of the week's purchases and its price in coins; the item joins the backpack.</summary>
        static JsonNode Buy(JsonObject q)
        {
            var fail = Student(q);
            if (fail != null) return fail;
            int id = Server.Int(q, "resource_id");
            var res = Resource(id);
            if (res == null || !Shop["items"].AsArray().Any(x => (int)x == id)) return Server.Fail("商品不存在");
            if (Owned(id)) return Server.Fail("已经拥有");
            if (Server.Int(Shop, "allow_buy_time") < 1) return Server.Fail("本周购买次数已经用完！");
            if (Count(1000003) < Server.Int(res, "price")) return Server.Fail("学习币不足");
            AddProp(1000003, -Server.Int(res, "price"));
            Shop["allow_buy_time"] = Server.Int(Shop, "allow_buy_time") - 1;
            AddProp(id, 1);
            return Server.Ok(ShopInfo());
        }

        /// <summary>Shows the given owned stage/light plate on the pet, in place of what it showed of that kind.</summary>
        static JsonNode Equip(JsonObject q)
        {
            var pet = Pet(Server.Int(q, "pet_id"));
            if (pet == null) return Server.Fail("no such pet " + q["pet_id"]);
            var items = q["resource_info"]?.AsArray() ?? new JsonArray();
            if (items.Count == 0 || items.Any(x => !Owned(Server.Int(x, "resource_id")) || Resource(Server.Int(x, "resource_id")) == null)) return Server.Fail("没有这件装扮");
            var eq = pet["eq_info"].AsArray();
            int shown = 0;
            foreach (var item in items)
            {
                int id = Server.Int(item, "resource_id"), dress = Server.Int(Resource(id), "dress_type");
                foreach (var e in eq.Where(e => Server.Int(e, "dress_type") == dress)) e["is_show"] = 0;
                var mine = eq.FirstOrDefault(e => Server.Int(e, "resource_id") == id);
                if (mine == null) eq.Add(new JsonObject { ["resource_id"] = id, ["dress_type"] = dress, ["is_show"] = 1 });
                else mine["is_show"] = 1;
                shown = id;
            }
            return Server.Ok(new JsonObject { ["show_equip"] = shown });
        }

        static JsonNode Unload(JsonObject q)
        {
            var pet = Pet(Server.Int(q, "pet_id"));
            if (pet == null) return Server.Fail("no such pet " + q["pet_id"]);
            foreach (var e in pet["eq_info"].AsArray().Where(e => Server.Int(e, "dress_type") == Server.Int(q, "equip_type"))) e["is_show"] = 0;
            return Server.Ok(null);
        }

        /// <summary>A failure when the request names another student than the seed's; null when it is ours or names none.</summary>
        public static JsonObject Student(JsonObject q) =>
            q["stu_id"] == null || (int)q["stu_id"] == Server.Int(PetState, "stu_id") ? null : Server.Fail("no such student " + q["stu_id"]);

        public static string Image(string name)
        {
            var dir = Path.GetFullPath(Path.Combine(YooAsset.AssetStore.Root, "..", "stubs", "GameServer"));
            return new Uri(Path.Combine(dir, name)).AbsoluteUri;
        }

        public static JsonNode Pet(int id) => Table("pets").FirstOrDefault(p => Server.Int(p, "pet_id") == id);
        public static JsonNode Prop(int id) => Table("props").FirstOrDefault(p => Server.Int(p, "resource_id") == id);
        public static int Count(int id) => Server.Int(Prop(id), "count");

        /// <summary>Adds n (may be negative) to the count of a prop, adding the prop when it is new.</summary>
        public static void AddProp(int id, int n)
        {
            var prop = Prop(id);
            if (prop == null) Table("props").Add(new JsonObject { ["resource_id"] = id, ["count"] = n, ["is_new"] = true });
            else prop["count"] = Server.Int(prop, "count") + n;
        }

        static JsonNode Resources(JsonObject q)
        {
            string type = (string)q["resource_type"];
            var list = new JsonArray();
            foreach (var res in Table("resources"))
            {
                if (!string.IsNullOrEmpty(type) && type != res["resource_type"].ToString()) continue;
                var detail = res["detail"].DeepClone().AsObject();
                detail["unity_equipment_iconPath"] = Image((string)detail["unity_equipment_iconPath"]);
                detail["unity_equipment_prefabPath"] = Image((string)detail["unity_equipment_prefabPath"]);
                list.Add(new JsonObject
                {
                    ["resource_id"] = res["resource_id"].DeepClone(), ["price"] = res["price"].DeepClone(), ["name"] = res["name"].DeepClone(),
                    ["dress_type"] = res["dress_type"].DeepClone(), ["resource_type"] = res["resource_type"].DeepClone(),
                    ["image"] = Image((string)res["image"]), ["extra"] = detail.ToJsonString(),
                });
            }
            return Server.Ok(new JsonObject { ["resource_info"] = list });
        }

        public static JsonObject Backpack() => new JsonObject
        {
            ["hatch_limit"] = PetState["hatch_limit"].DeepClone(),
            ["prop_backpack"] = Table("props").DeepClone(),
            ["pet_backpack"] = Table("pets").DeepClone(),
            ["egg_backpack"] = new JsonArray(Table("eggs").Select(PetEggs.Egg).ToArray()),
            ["skin_backpack"] = new JsonArray(),
        };

        static JsonNode StatusChange(JsonObject q)
        {
            var fail = Student(q);
            if (fail != null) return fail;
            var found = new System.Collections.Generic.List<JsonNode>();
            foreach (var (key, find) in new (string, Func<int, JsonNode>)[] { ("pet_ids", Pet), ("egg_ids", PetEggs.Find), ("dress_resource_ids", Prop) })
                foreach (var id in q[key]?.AsArray() ?? new JsonArray())
                {
                    var item = find((int)id);
                    if (item == null) return Server.Fail("not in the backpack: " + id);
                    found.Add(item);
                }
            foreach (var item in found) item["is_new"] = false;
            return Server.Ok(null);
        }

        static JsonNode Report(JsonObject q)
        {
            var fail = Student(q);
            if (fail != null) return fail;
            var steps = Table("onboarding");
            foreach (var s in q["onboarding_steps"]?.AsArray() ?? new JsonArray())
                foreach (var left in steps.Where(x => (int)x == (int)s).ToArray()) steps.Remove(left);
            return Server.Ok(new JsonObject());
        }

        /// <summary>
        /// action_type 1 feeds action_num times (1 fruit + 10 coins, 40 exp each; a level-up starts the next level at
        /// 0 exp; Lv20 before stage 2, Lv40 before stage 3 and Lv50 take no more); action_type 2 evolves (Lv20 + 2 gems
        /// of the line to stage 2, Lv40 + 3 gems to stage 3). is_upgrade 1 tells a level-up, as the game reads it.
        /// </summary>
        static JsonNode Attribute(JsonObject q)
        {
            var fail = Student(q);
            if (fail != null) return fail;
            var pet = Pet(Server.Int(q, "pet_id"));
            if (pet == null) return Server.Fail("no such pet " + q["pet_id"]);
            int level = Server.Int(pet, "level"), exp = Server.Int(pet, "exp"), stage = Server.Int(pet, "stage_level"), n = Server.Int(q, "action_num");
            var line = PetState["lines"].AsObject().First(l => l.Value["stages"].AsArray().Any(s => (int)s == Server.Int(pet, "resource_id"))).Value;
            var spent = new JsonArray();
            bool upgrade = false;
            if (Server.Int(q, "action_type") == 2)
            {
                int gem = (int)line["gem"], need = level == 20 && stage == 0 ? 2 : level == 40 && stage == 1 ? 3 : 0;
                if (need == 0) return Server.Fail("还不能进阶");
                if (Count(gem) < need) return Server.Fail("宝石不足");
                AddProp(gem, -need);
                stage++;
                pet["stage_level"] = stage;
                pet["star"] = stage + 1;
                pet["resource_id"] = line["stages"][stage].DeepClone();
                spent.Add(new JsonObject { ["resource_id"] = gem, ["resource_num"] = need });
            }
            else
            {
                if (n < 1) return Server.Fail("喂食次数不对");
                if (Count(1000001) < n) return Server.Fail("知识果实不足");
                if (Count(1000003) < 10 * n) return Server.Fail("学习币不足");
                var levels = PetLevels();
                for (int i = 0; i < n; i++)
                {
                    if (level >= 50 || (level == 20 && stage < 1) || (level == 40 && stage < 2)) return Server.Fail(level >= 50 ? "等级已满" : "需要进阶");
                    exp += 40;
                    if (exp >= levels[level]) { level++; exp = 0; upgrade = true; }
                }
                AddProp(1000001, -n);
                AddProp(1000003, -10 * n);
                pet["level"] = level;
                pet["exp"] = exp;
                spent.Add(new JsonObject { ["resource_id"] = 1000001, ["resource_num"] = n });
                spent.Add(new JsonObject { ["resource_id"] = 1000003, ["resource_num"] = 10 * n });
            }
            return Server.Ok(new JsonObject
            {
                ["article_info"] = spent, ["stage_level"] = stage, ["level"] = level, ["exp"] = exp,
                ["is_upgrade"] = upgrade ? 1 : 0, ["stage_id"] = pet["resource_id"].DeepClone(),
            });
        }

        /// <summary>Exp needed inside each level (the server's own copy of the level table).</summary>
        static System.Collections.Generic.Dictionary<int, int> PetLevels()
        {
            var levels = new System.Collections.Generic.Dictionary<int, int>();
            foreach (var row in PetState["level_exp"].AsArray()) levels[(int)row[0]] = (int)row[1];
            return levels;
        }

        static JsonNode Show(JsonObject q)
        {
            var fail = Student(q);
            if (fail != null) return fail;
            int id = Server.Int(q, "pet_id");
            if (Pet(id) == null) return Server.Fail("no such pet " + id);
            foreach (var p in Table("pets")) p["is_show"] = Server.Int(p, "pet_id") == id && Server.Int(q, "status") == 1 ? 1 : 0;
            return Server.Ok(new JsonObject { ["show_pet_id"] = id });
        }
    }
}
