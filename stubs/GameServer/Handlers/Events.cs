// Stand-in for the game's server: events and the highscore (PROTOCOL.md section 14).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        private const int HighscorePageSize = 10;

        /// <summary>The events whose rewards were not yet received, each with its seconds left; a gift event leaves once its end has passed.</summary>
        private JsonObject event__getRunningEventsInformation(JsonObject data)
        {
            JsonArray events = new JsonArray();
            foreach (JsonNode entry in (JsonArray)Farm["events"])
            {
                if (entry["received"] != null || ((string)entry["type"] == "gift" && Left(entry["end"]) == 0))
                {
                    continue;
                }
                events.Add(SetTimers(Pick((JsonObject)entry, "type", "eventID", "name", "end", "user", "eventdata", "rewards"), Left, "end"));
            }
            return new JsonObject { ["events"] = events };
        }

        /// <summary>Spends event items on a collect event's points.</summary>
        private JsonObject event__increasePoints(JsonObject data)
        {
            JsonObject entry = Find("events", "eventID", Int(data["eventID"]));
            int amount = Int(data["amount"]);
            if (entry == null || entry["user"] == null || amount <= 0 || amount > Amount(Int(entry["eventdata"]["itemID"])))
            {
                return null;
            }
            JsonObject answer = new JsonObject { ["eventID"] = Int(entry["eventID"]) };
            ChangeItems(answer, new JsonArray(ItemEntry(Int(entry["eventdata"]["itemID"]), -amount)));
            Add((JsonObject)entry["user"], "amount", amount);
            answer["newAmount"] = Int(entry["user"]["amount"]);
            return answer;
        }

        /// <summary>
        /// Hands out the rewards not yet received: a collect event's milestones reached (money and
        /// coins at once, structures and items as gifts), a gift event's structure as a gift.
        /// </summary>
        private JsonObject event__receiveRewards(JsonObject data)
        {
            JsonObject entry = Find("events", "eventID", Int(data["eventID"]));
            if (entry == null)
            {
                return null;
            }
            JsonArray received = (JsonArray)(entry["received"] ??= new JsonArray());
            string name = (string)entry["name"];
            if ((string)entry["type"] == "gift" && received.Count == 0)
            {
                NewGift(name, "typeID", Int(entry["eventdata"]["structureID"]));
                received.Add(1);
            }
            foreach (KeyValuePair<string, JsonNode> milestone in (JsonObject)entry["rewards"] ?? new JsonObject())
            {
                JsonNode reward = milestone.Value;
                if (Int(reward["amount"]) <= Int(entry["user"]["amount"]) && FindValue(received, Int(reward["tier"])) == null)
                {
                    received.Add(Int(reward["tier"]));
                    Add(Player, "money", Int(reward["money"]));
                    Add(Player, "coins", Int(reward["coins"]));
                    if (Int(reward["structure"]) > 0)
                    {
                        NewGift(name, "typeID", Int(reward["structure"]));
                    }
                    if (((JsonArray)reward["items"]).Count > 0)
                    {
                        NewGift(name, "items", reward["items"].DeepClone());
                    }
                }
            }
            JsonObject answer = user__checkGifts(data);
            answer["eventID"] = Int(entry["eventID"]);
            return answer;
        }

        private static JsonNode FindValue(JsonArray array, int value)
        {
            foreach (JsonNode node in array)
            {
                if (Int(node) == value)
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>A page of the ranking of all players (the player too) by XP, story quests or tasks.</summary>
        private JsonObject highscore__getHighscore(JsonObject data)
        {
            return Highscore((string)data["type"], Int(data["page"]));
        }

        /// <summary>The ranking page holding the named player.</summary>
        private JsonObject highscore__findPlayer(JsonObject data)
        {
            List<JsonObject> ranking = Ranking((string)data["type"]);
            int index = ranking.FindIndex(r => string.Equals((string)r["name"], (string)data["name"], System.StringComparison.OrdinalIgnoreCase));
            return index < 0 ? null : Highscore((string)data["type"], index / HighscorePageSize);
        }

        /// <summary>A page of the ranking; pages count from 0, as the client sends and shows them.</summary>
        private JsonObject Highscore(string type, int page)
        {
            List<JsonObject> ranking = Ranking(type);
            int pages = (ranking.Count + HighscorePageSize - 1) / HighscorePageSize;
            if (page < 0 || page >= pages)
            {
                return null;
            }
            JsonArray shown = new JsonArray();
            for (int i = page * HighscorePageSize; i < System.Math.Min(ranking.Count, (page + 1) * HighscorePageSize); i++)
            {
                shown.Add(ranking[i]);
            }
            return new JsonObject { ["ranking"] = shown, ["pages"] = pages, ["curPage"] = page };
        }

        /// <summary>Every player's ranking entry, best first ("score" ranks by XP).</summary>
        private List<JsonObject> Ranking(string type)
        {
            string key = type == "quests" || type == "tasks" ? type : "points";
            List<JsonObject> ranking = new List<JsonObject>();
            int quests = 0;
            foreach (JsonNode quest in (JsonArray)Farm["storytasks"])
            {
                quests += Int(quest["rewarded"]);
            }
            ranking.Add(new JsonObject { ["name"] = (string)Player["name"], ["level"] = Int(Player["level"]), ["points"] = Int(Player["points"]),
                ["quests"] = quests, ["tasks"] = Int(Player["tasksDone"]), ["blocked"] = 0 });
            foreach (JsonNode player in (JsonArray)Farm["players"])
            {
                ranking.Add(new JsonObject { ["name"] = (string)player["name"], ["level"] = Int(player["level"]), ["points"] = Int(player["points"]),
                    ["quests"] = Int(player["quests"]), ["tasks"] = Int(player["tasks"]), ["blocked"] = (string)player["relation"] == "blocked" ? 1 : 0 });
            }
            ranking.Sort((a, b) => Int(b[key]).CompareTo(Int(a[key])));
            for (int i = 0; i < ranking.Count; i++)
            {
                ranking[i]["rank"] = i + 1;
            }
            return ranking;
        }
    }
}
