// Stand-in for the game's server: the player's own requests (PROTOCOL.md section 4, user__).
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        private JsonObject user__getItemConf(JsonObject data)
        {
            return Pick(Config, "items");
        }

        private JsonObject user__decorationConfig(JsonObject data)
        {
            return Pick(Config, "decorations");
        }

        private JsonObject user__obstacleConfig(JsonObject data)
        {
            return Pick(Config, "obstacles", "ruins");
        }

        /// <summary>Sets the password the name login checks.</summary>
        private JsonObject user__registerAccount(JsonObject data)
        {
            Player["password"] = (string)data["password"];
            return new JsonObject { ["result"] = true, ["password"] = (string)data["password"] };
        }

        private JsonObject user__getProfileStats(JsonObject data)
        {
            JsonObject stats = new JsonObject { ["structureAmount"] = 0, ["questAmount"] = 0, ["taskAmount"] = Int(Player["tasksDone"]), ["achievementAmount"] = 0,
                ["animalAmount"] = 0, ["extensionAmount"] = 0, ["decoAmount"] = 0, ["friendAmount"] = 0 };
            foreach (JsonNode structure in (JsonArray)Farm["structures"])
            {
                string kind = Kind((JsonObject)structure);
                Add(stats, kind == "decoration" ? "decoAmount" : "structureAmount", kind == "obstacle" || kind == "ruin" ? 0 : 1);
                foreach (JsonNode animal in (JsonArray)structure["animals"] ?? new JsonArray())
                {
                    Add(stats, "animalAmount", Int(animal["animal_amount"]));
                }
            }
            foreach (JsonNode quest in (JsonArray)Farm["storytasks"])
            {
                Add(stats, "questAmount", Int(quest["rewarded"]));
            }
            foreach (JsonNode achievement in (JsonArray)Farm["achievements"])
            {
                Add(stats, "achievementAmount", achievement["amount"] == null ? 1 : 0);
            }
            foreach (JsonNode extension in (JsonArray)Farm["extensions"])
            {
                Add(stats, "extensionAmount", (bool)extension["owned"] ? 1 : 0);
            }
            foreach (JsonNode player in (JsonArray)Farm["players"])
            {
                Add(stats, "friendAmount", (string)player["relation"] == "friend" ? 1 : 0);
            }
            return stats;
        }

        /// <summary>A name shorter than 3 letters or another player's is refused: the old name comes back with a warning.</summary>
        private JsonObject user__changeName(JsonObject data)
        {
            string name = (string)data["name"];
            JsonObject answer = new JsonObject();
            if (name.Length < 3)
            {
                answer["warning"] = "too short";
            }
            else if (FindName(name) != null)
            {
                answer["warning"] = "not unique";
            }
            else
            {
                Player["name"] = name;
            }
            answer["username"] = (string)Player["name"];
            return Repeating(answer);
        }

        private JsonObject user__changeAvatar(JsonObject data)
        {
            Player["avatar"] = Int(data["avatar"]);
            return new JsonObject { ["avatar"] = Int(Player["avatar"]) };
        }

        private JsonObject user__deleteAccount(JsonObject data)
        {
            return new JsonObject();
        }

        /// <summary>Throws items away for their trash reward in XP (the convert window shows it as experience).</summary>
        private JsonObject user__trashItem(JsonObject data)
        {
            JsonObject item = Find((JsonArray)Config["items"], "id", Int(data["itemID"]));
            int amount = Int(data["amount"]);
            if (item == null || amount <= 0 || amount > Amount(Int(data["itemID"])))
            {
                return null;
            }
            JsonObject answer = new JsonObject();
            ChangeItems(answer, new JsonArray(ItemEntry(Int(data["itemID"]), -amount)));
            AddPoints((int)((double)item["thrashReward"] * amount));
            return Repeating(answer);
        }

        /// <summary>The next tutorial step (1-based); reaching the last one the tutorial is over (0).</summary>
        private JsonObject user__incTutorial(JsonObject data)
        {
            int step = Int(Player["tutorial"]) + 1;
            Player["tutorial"] = step >= Int(Config["tutorialSteps"]) ? 0 : step;
            return new JsonObject { ["tutorial"] = Int(Player["tutorial"]) };
        }

        /// <summary>Opens a gift: a structure (placed by the client, then moved there) or items.</summary>
        private JsonObject user__openGift(JsonObject data)
        {
            JsonObject gift = Find("gifts", "giftID", Int(data["id"]));
            if (gift == null)
            {
                return null;
            }
            ((JsonArray)Farm["gifts"]).Remove(gift);
            JsonObject answer = new JsonObject { ["giftId"] = Int(gift["giftID"]) };
            if (gift["typeID"] != null)
            {
                JsonObject structure = NewStructure(Int(gift["typeID"]));
                answer["response"] = "structureGift";
                answer["uniqueID"] = Int(structure["uniqueID"]);
                answer["typeID"] = Int(structure["type_id"]);
                answer["sizeX"] = Int(structure["sizeX"]);
                answer["sizeY"] = Int(structure["sizeY"]);
            }
            else
            {
                // Items come with no "response": OpenGiftCallback adds the itemChanges itself.
                ChangeItems(answer, (JsonArray)gift["items"]);
            }
            return Repeating(answer);
        }

        /// <summary>Asked after a payment the payment server booked; it books none, so the coins stay.</summary>
        private JsonObject user__afterPayment(JsonObject data)
        {
            return Repeating(new JsonObject { ["is_payment"] = Int(Player["is_payment"]) });
        }

        private JsonObject user__getExchangeRate(JsonObject data)
        {
            return new JsonObject { ["coins"] = 1, ["money"] = Int(Config["moneyPerCoin"]) };
        }

        private JsonObject user__exchangeCoins(JsonObject data)
        {
            int amount = Int(data["amount"]);
            if (amount <= 0 || amount > Int(Player["coins"]))
            {
                return null;
            }
            Add(Player, "coins", -amount);
            Add(Player, "money", amount * Int(Config["moneyPerCoin"]));
            return Repeating(new JsonObject());
        }

        private JsonObject user__loadDailyLoginBonus(JsonObject data)
        {
            return (JsonObject)Config["dailyBonus"].DeepClone();
        }

        /// <summary>Once a day: the prize of the price list times the prize factor (tenths).</summary>
        private JsonObject user__claimDailyLoginBonus(JsonObject data)
        {
            if (Int(Player["bonusDay"]) == Now / 86400)
            {
                return null;
            }
            Player["bonusDay"] = Now / 86400;
            JsonObject answer = new JsonObject();
            foreach (JsonNode price in (JsonArray)Config["dailyBonus"]["priceList"])
            {
                if ((bool)price["isPrize"])
                {
                    int amount = Int(price["amount"]) * Int(Config["dailyBonus"]["prizeBasicFactor"]) / 10;
                    switch ((string)price["type"])
                    {
                        case "money":
                            Add(Player, "money", amount);
                            break;
                        case "coin":
                            Add(Player, "coins", amount);
                            break;
                        default:
                            ChangeItems(answer, new JsonArray(ItemEntry(Int(price["itemId"]), amount)));
                            break;
                    }
                }
            }
            return Repeating(answer);
        }

        private JsonObject user__getAchievements(JsonObject data)
        {
            return Pick(Farm, "achievements");
        }

        private JsonObject user__getNews(JsonObject data)
        {
            JsonObject news = Find("news", "id", Int(data["id"]));
            return news == null ? null : new JsonObject { ["sysNews"] = news.DeepClone() };
        }

        private JsonObject user__getSupportLink(JsonObject data)
        {
            return new JsonObject { ["supportLink"] = (string)Config["supportLink"] };
        }

        /// <summary>
        /// The level achievements follow the player's level; one reached is done (no amount), pays its reward and
        /// is named in the answer's achievements.
        /// </summary>
        public void ReachAchievements(JsonObject answer)
        {
            JsonArray reached = new JsonArray();
            foreach (JsonNode achievement in (JsonArray)Farm["achievements"])
            {
                if (achievement["amount"] != null && (string)achievement["type"] == "level")
                {
                    achievement["amount"] = Int(Player["level"]);
                    if (Int(Player["level"]) >= Int(achievement["threshold"]))
                    {
                        ((JsonObject)achievement).Remove("amount");
                        Add(Player, "money", Int(achievement["money"]));
                        Add(Player, "coins", Int(achievement["coins"]));
                        AddPoints(Int(achievement["points"]));
                        reached.Add(achievement.DeepClone());
                    }
                }
            }
            if (reached.Count > 0)
            {
                answer["achievements"] = reached;
            }
        }

        /// <summary>The other player of that name (case ignored); null if none.</summary>
        public JsonObject FindName(string name)
        {
            foreach (JsonNode player in (JsonArray)Farm["players"])
            {
                if (string.Equals((string)player["name"], name, System.StringComparison.OrdinalIgnoreCase))
                {
                    return (JsonObject)player;
                }
            }
            return null;
        }

        /// <summary>Adds a structure of a building type with a new uniqueID at 0,0, unplaced until the client moves it into place.</summary>
        public JsonObject NewStructure(int typeID)
        {
            JsonObject type = Find((JsonArray)Config["buildings"], "typeID", typeID);
            JsonObject structure = new JsonObject { ["uniqueID"] = Int(Farm["nextUniqueID"]), ["x"] = 0, ["y"] = 0, ["sizeX"] = Int(type["sizeX"]), ["sizeY"] = Int(type["sizeY"]),
                ["rotation"] = 0, ["name"] = (string)type["name"], ["level"] = 1, ["type_id"] = typeID, ["productions"] = new JsonArray(), ["animals"] = new JsonArray(), ["unplaced"] = true };
            if (type["cycles"] != null)
            {
                // A tree comes with its crops.
                structure["cycles"] = Int(type["cycles"]);
            }
            Add(Farm, "nextUniqueID", 1);
            ((JsonArray)Farm["structures"]).Add(structure);
            return structure;
        }
    }
}
