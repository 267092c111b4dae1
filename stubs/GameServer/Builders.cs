// Stand-in for the game's server: the shared structures of its answers (PROTOCOL.md section 2),
// one builder each.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>
        /// The repeating block (2.1): the player's new totals of money, coins and XP with the level
        /// bounds; after a level-up in this request also the unlocks and the level-up reward, and the achievements reached;
        /// the tasks if this request changed them, and the story quests it finished.
        /// </summary>
        public JsonObject Repeating(JsonObject answer)
        {
            ReachAchievements(answer);
            if (Farm["tasks"].ToJsonString() != tasksAtStart)
            {
                With(answer, "task__getCurrentTasks");
            }
            JsonArray finished = CountStory();
            if (finished.Count > 0)
            {
                answer["storyFinished"] = finished;
            }
            int level = Int(Player["level"]);
            JsonArray levels = (JsonArray)Config["levels"];
            answer["money"] = Int(Player["money"]);
            answer["coins"] = Int(Player["coins"]);
            answer["points"] = Int(Player["points"]);
            answer["level"] = level;
            answer["currentLevel"] = Int(levels[level - 1]);
            answer["nextLevel"] = Int(levels[Math.Min(level, levels.Count - 1)]);
            if (level > levelAtStart)
            {
                JsonArray items = new JsonArray();
                JsonArray buildings = new JsonArray();
                JsonArray animals = new JsonArray();
                foreach (JsonNode entry in (JsonArray)Farm["shop"])
                {
                    if (Int(entry["level"]) > levelAtStart && Int(entry["level"]) <= level)
                    {
                        JsonArray list = Int(entry["category"]) == 5 ? animals : Int(entry["category"]) == 6 ? items : buildings;
                        list.Add(new JsonObject { ["id"] = Int(entry["typeID"]), ["name"] = (string)entry["name"] });
                    }
                }
                answer["unlocks"] = new JsonObject { ["items"] = items, ["buildings"] = buildings, ["animals"] = animals };
                answer["levelUpMoney"] = Int(Config["levelUpMoney"]) * (level - levelAtStart);
                answer["levelUpCoins"] = Int(Config["levelUpCoins"]) * (level - levelAtStart);
            }
            return answer;
        }

        /// <summary>One item amount (2.2).</summary>
        public static JsonObject ItemEntry(int itemID, int amount)
        {
            return new JsonObject { ["itemID"] = itemID, ["amount"] = amount };
        }

        /// <summary>
        /// The item list (2.2) of the player's items whose category is (silo) or is not (shelter)
        /// crop, product or fruit.
        /// </summary>
        public JsonArray ItemList(bool silo)
        {
            JsonArray list = new JsonArray();
            foreach (JsonNode item in (JsonArray)Config["items"])
            {
                string category = (string)item["category"];
                if ((category == "crop" || category == "product" || category == "fruit") == silo)
                {
                    list.Add(ItemEntry(Int(item["id"]), Amount(Int(item["id"]))));
                }
            }
            return list;
        }

        /// <summary>A structure (2.3), with its next upgrade (2.5 A) when asked and one is left.</summary>
        public JsonObject Structure(JsonObject structure, bool withUpgrade)
        {
            JsonObject answer = new JsonObject();
            foreach (string key in new[] { "uniqueID", "x", "y", "sizeX", "sizeY", "rotation", "name", "level", "type_id" })
            {
                answer[key] = structure[key].DeepClone();
            }
            JsonObject upgrade = Upgrade(structure);
            if (withUpgrade && upgrade != null)
            {
                JsonObject next = (JsonObject)upgrade.DeepClone();
                next.Remove("type_id");
                next.Remove("level");
                answer["upgrade"] = next;
            }
            return answer;
        }

        /// <summary>The config's upgrade of a structure to its next level; null at the highest level.</summary>
        public JsonObject Upgrade(JsonObject structure)
        {
            foreach (JsonNode upgrade in (JsonArray)Config["upgrades"])
            {
                if (Int(upgrade["type_id"]) == Int(structure["type_id"]) && Int(upgrade["level"]) == Int(structure["level"]) + 1)
                {
                    return (JsonObject)upgrade;
                }
            }
            return null;
        }

        /// <summary>The kind of a structure (field, production, stable, storage, ...) from the config's building types.</summary>
        public string Kind(JsonObject structure)
        {
            return (string)Find((JsonArray)Config["buildings"], "typeID", Int(structure["type_id"]))["kind"];
        }

        /// <summary>
        /// The productions (2.4) of a structure: a field's as FieldProduction, the others' as
        /// ItemProduction. A production in the state is {id, itemID, start, end} (absolute times).
        /// </summary>
        public JsonArray Productions(JsonObject structure)
        {
            JsonArray list = new JsonArray();
            bool field = Kind(structure) == "field";
            foreach (JsonNode production in (JsonArray)structure["productions"] ?? new JsonArray())
            {
                int left = Math.Max(0, Int(production["end"]) - Now);
                int elapsed = Elapsed(production["start"], production["end"]);
                list.Add(field
                    ? new JsonObject { ["plantID"] = Int(production["id"]), ["itemID"] = Int(production["itemID"]), ["end"] = left, ["start"] = elapsed }
                    : new JsonObject { ["productionID"] = Int(production["id"]), ["itemID"] = Int(production["itemID"]), ["time"] = left, ["started"] = elapsed });
            }
            return list;
        }
    }
}
