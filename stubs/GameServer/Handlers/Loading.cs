// Stand-in for the game's server: the login and loading sequence (PROTOCOL.md section 3).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        private JsonObject user__getTranslation(JsonObject data)
        {
            return new JsonObject { ["translations"] = Farm["translations"].DeepClone() };
        }

        /// <summary>A device id (or a stored ssid) logs in the one player; a name needs its password.</summary>
        private JsonObject user__login(JsonObject data)
        {
            if (data["name"] != null && ((string)data["name"] != (string)Player["name"] || (string)data["password"] != (string)Player["password"]))
            {
                return new JsonObject { ["warning"] = "wrong name or password" };
            }
            return new JsonObject { ["ssid"] = Player["ssid"].DeepClone(), ["groupRequests"] = Farm["groupRequests"].DeepClone() };
        }

        private JsonObject user__initGame(JsonObject data)
        {
            return Pick(Config, "items", "recipes", "decorations", "truckPrices", "obstacles", "ruins", "catMoneyInterval", "catMoneyAmount",
                "dogMoneyInterval", "dogMoneyAmount", "renameAnimalCost", "clickAllPinsCost", "moneyPerCoin", "marketFee", "paymentConfig");
        }

        /// <summary>The shop, each entry with the number the player already has of it and its next level (0: none).</summary>
        private JsonObject shop__getShopInventory(JsonObject data)
        {
            JsonArray entries = new JsonArray();
            foreach (JsonNode entry in (JsonArray)Farm["shop"])
            {
                JsonObject shown = Pick((JsonObject)entry, "shopID", "category", "typeID", "name", "level", "required", "limit", "cost");
                shown["next"] = Int(entry["next"] ?? 0);
                shown["current"] = Count(Int(entry["typeID"]));
                entries.Add(shown);
            }
            return new JsonObject { ["data"] = entries };
        }

        private JsonObject user__getProfile(JsonObject data)
        {
            JsonObject answer = Pick(Player, "user_id", "name", "avatar", "is_payment", "fl_block", "msg_block", "maxFriends", "tutorial");
            return Repeating(answer);
        }

        private JsonObject extension__getExtensionConf(JsonObject data)
        {
            JsonArray extensions = new JsonArray();
            foreach (JsonNode extension in (JsonArray)Farm["extensions"])
            {
                extensions.Add(Pick((JsonObject)extension, "extensionID", "x", "y", "owned", "open", "ruins"));
            }
            return new JsonObject { ["extensions"] = extensions };
        }

        private JsonObject user__initFarm(JsonObject data)
        {
            JsonArray structures = new JsonArray();
            foreach (JsonNode structure in (JsonArray)Farm["structures"])
            {
                structures.Add(Structure((JsonObject)structure, true));
            }
            return new JsonObject { ["structures"] = structures };
        }

        /// <summary>Each structure with its running timers: productions, animals, removal, renovation, tree and decoration cycles.</summary>
        private JsonObject user__initOverview(JsonObject data)
        {
            JsonArray buildings = new JsonArray();
            foreach (JsonNode node in (JsonArray)Farm["structures"])
            {
                JsonObject structure = (JsonObject)node;
                JsonObject building = new JsonObject { ["uniqueID"] = Int(structure["uniqueID"]) };
                switch (Kind(structure))
                {
                    case "field":
                        building["plants"] = Productions(structure);
                        break;
                    case "production":
                        building["products"] = Productions(structure);
                        break;
                    case "stable":
                        building["barn"] = Productions(structure);
                        building["animals"] = structure["animals"].DeepClone();
                        break;
                    case "obstacle":
                        building["obstacles"] = structure["end"] == null ? new JsonArray() : new JsonArray(new JsonObject { ["time"] = Left(structure["end"]) });
                        break;
                    case "ruin":
                        building["ruins"] = structure["end"] == null ? new JsonArray() : new JsonArray(new JsonObject { ["finishtime"] = Left(structure["end"]) });
                        break;
                    case "tree":
                        building["bushes"] = new JsonArray(new JsonObject { ["time"] = (double)Left(structure["ready"] ?? 0), ["started"] = (double)Elapsed(structure["start"] ?? 0, structure["ready"] ?? 0), ["cycles"] = Int(structure["cycles"] ?? 0) });
                        break;
                    case "decoration":
                        building["decoration"] = new JsonArray(new JsonObject { ["time"] = (double)Left(structure["ready"] ?? 0), ["cycle"] = Int(structure["cycle"] ?? 0) });
                        building["maxCycles"] = Int(Find((JsonArray)Config["decorations"], "typeID", Int(structure["type_id"]))["maxCycles"]);
                        break;
                }
                buildings.Add(building);
            }
            return new JsonObject { ["data"] = buildings };
        }

        private JsonObject user__getSilo(JsonObject data)
        {
            return new JsonObject
            {
                ["silo"] = new JsonObject { ["items"] = ItemList(true), ["maxAmount"] = Int(Farm["silo"]["maxAmount"]) },
                ["shelter"] = new JsonObject { ["items"] = ItemList(false), ["maxAmount"] = Int(Farm["shelter"]["maxAmount"]) }
            };
        }

        private JsonObject task__getCurrentTasks(JsonObject data)
        {
            JsonObject answer = Pick(Farm, "tasks");
            SetTimers(answer["tasks"], Left, "start");
            return answer;
        }

        /// <summary>
        /// The trucks but those whose lease ran out, home, with no money; those at home that may drive
        /// first (the client sends a customer's goods only when the first truck is home).
        /// </summary>
        private JsonObject customers__getTrucks(JsonObject data)
        {
            JsonArray trucks = new JsonArray();
            foreach (bool ready in new[] { true, false })
            {
                foreach (JsonNode truck in (JsonArray)Farm["trucks"])
                {
                    if (Ready(truck) == ready && (MayDrive(truck) || Left(truck["return"]) > 0 || Int(truck["money"]) > 0))
                    {
                        trucks.Add(SetTimers(truck.DeepClone(), Left, "return", "rental"));
                    }
                }
            }
            return new JsonObject { ["trucks"] = trucks };
        }

        private JsonObject customers__getQuests(JsonObject data)
        {
            JsonObject answer = Pick(Farm, "quests", "nextSlotPrice");
            SetTimers(answer["quests"], Left, "start");
            return answer;
        }

        /// <summary>The wholesale customer; one whose end has passed has left, and the next one comes.</summary>
        private JsonObject customers__getSpecialCustomer(JsonObject data)
        {
            if (Farm["specialCustomer"] != null && Left(Farm["specialCustomer"]["end"]) == 0)
            {
                NextSpecialCustomer();
            }
            JsonObject answer = Pick(Farm, "specialCustomer");
            SetTimers(answer["specialCustomer"], Left, "start", "end");
            return answer;
        }

        private JsonObject shop__getSpecialOffer(JsonObject data)
        {
            JsonObject answer = Pick(Farm, "specialOffer", "paymentbonus");
            SetTimers(answer["specialOffer"], Left, "remaining");
            SetTimers(answer["paymentbonus"], Left, "remaining");
            return answer;
        }

        private JsonObject user__checkGifts(JsonObject data)
        {
            JsonArray gifts = new JsonArray();
            foreach (JsonNode gift in (JsonArray)Farm["gifts"])
            {
                gifts.Add(Pick((JsonObject)gift, "giftID", "fromUser"));
            }
            return new JsonObject { ["gifts"] = gifts };
        }

        /// <summary>The story quests, their elements counted from the farm.</summary>
        private JsonObject task__storyOverview(JsonObject data)
        {
            CountStory();
            return Pick(Farm, "storytasks", "taskDetails");
        }

        /// <summary>
        /// Counts each story quest element's "have" from the farm (buildings or animals of its type, items held);
        /// a quest is finished once every element has what it needs. Returns the ids of the quests this count finished.
        /// </summary>
        private JsonArray CountStory()
        {
            JsonArray finishedNow = new JsonArray();
            foreach (JsonNode quest in (JsonArray)Farm["storytasks"])
            {
                bool finished = true;
                foreach (string element in new[] { "structure_1_", "structure_2_", "animal_", "item_1_", "item_2_", "item_3_" })
                {
                    if (quest[element + "id"] != null)
                    {
                        int id = Int(quest[element + "id"]);
                        quest[element + "have"] = element.StartsWith("item") ? Amount(id) : Count(id);
                        finished &= Int(quest[element + "have"]) >= Int(quest[element + "need"]);
                    }
                }
                if (finished && Int(quest["finished"]) == 0)
                {
                    finishedNow.Add(Int(quest["id"]));
                }
                quest["finished"] = finished || Int(quest["rewarded"]) == 1 ? 1 : 0;
            }
            return finishedNow;
        }

        private JsonObject wildlife__getQuest(JsonObject data)
        {
            JsonObject answer = Pick(Farm, "wildlife", "wildlifeQuest");
            SetTimers(answer["wildlife"], Left, "start");
            SetTimers(answer["wildlifeQuest"], Left, "next_feeding", "next_feeding_fail");
            return answer;
        }

        private JsonObject user__initializeFarm(JsonObject data)
        {
            return Merge(data, "user__getProfile", "extension__getExtensionConf", "user__initFarm", "user__checkGifts");
        }

        private JsonObject user__refreshGamestate(JsonObject data)
        {
            return Merge(data, "user__initOverview", "user__getSilo", "task__getCurrentTasks", "customers__getTrucks", "customers__getQuests",
                "customers__getSpecialCustomer", "shop__getSpecialOffer", "task__storyOverview", "wildlife__getQuest");
        }

        /// <summary>Unread mails, open invites, pets, totals, news, events, the daily bonus, friend hearts, markets holding money, the advertisement.</summary>
        private JsonObject user__statusUpdate(JsonObject data)
        {
            JsonObject answer = new JsonObject { ["mails"] = 0, ["invites"] = 0, ["dogs"] = SetTimers(Farm["dogs"].DeepClone(), Left, "sleep"), ["cats"] = SetTimers(Farm["cats"].DeepClone(), Left, "sleep") };
            foreach (JsonNode message in (JsonArray)Farm["messages"])
            {
                if (Int(message["receiver_id"]) == Int(Player["user_id"]) && (string)message["new"] == "1")
                {
                    Add(answer, "mails", 1);
                }
            }
            foreach (JsonNode player in (JsonArray)Farm["players"])
            {
                if ((string)player["relation"] == "invite")
                {
                    Add(answer, "invites", 1);
                }
            }
            JsonArray news = new JsonArray();
            foreach (JsonNode entry in (JsonArray)Farm["news"])
            {
                news.Add(Int(entry["id"]));
            }
            answer["sysNewsIds"] = news;
            if (((JsonArray)Farm["events"]).Count > 0)
            {
                answer["eventsRunning"] = ((JsonArray)Farm["events"]).Count;
            }
            answer["loginbonus"] = Int(Player["bonusDay"]) != Now / 86400;
            answer["friendpoints"] = Int(Player["friendpoints"]);
            JsonArray markets = new JsonArray();
            foreach (JsonNode structure in (JsonArray)Farm["structures"])
            {
                if (Kind((JsonObject)structure) == "marketplace" && Int(structure["money"]) > 0)
                {
                    markets.Add(new JsonObject { ["uniqueID"] = Int(structure["uniqueID"]) });
                }
            }
            answer["markets"] = markets;
            if (Farm["advertisement"] != null)
            {
                answer["advertisement"] = Farm["advertisement"].DeepClone();
            }
            return Repeating(answer);
        }

        /// <summary>The client's error report; the log keeps it.</summary>
        private JsonObject user__logError(JsonObject data)
        {
            return new JsonObject();
        }

        /// <summary>A copy of the keys of obj that it has.</summary>
        public static JsonObject Pick(JsonObject obj, params string[] keys)
        {
            JsonObject copy = new JsonObject();
            foreach (string key in keys)
            {
                if (obj.ContainsKey(key))
                {
                    copy[key] = obj[key]?.DeepClone();
                }
            }
            return copy;
        }

        /// <summary>How many of a building type (or animals of an animal type) the farm holds.</summary>
        public int Count(int typeID)
        {
            int count = 0;
            foreach (JsonNode structure in (JsonArray)Farm["structures"])
            {
                count += Int(structure["type_id"]) == typeID ? 1 : 0;
                foreach (JsonNode animal in (JsonArray)structure["animals"] ?? new JsonArray())
                {
                    count += Int(animal["animal_id"]) == typeID ? Int(animal["animal_amount"]) : 0;
                }
            }
            return count;
        }

        /// <summary>Seconds run of a timer from start to end (absolute times), stopping at its end.</summary>
        public static int Elapsed(JsonNode start, JsonNode end)
        {
            return System.Math.Max(0, System.Math.Min(Now, Int(end)) - Int(start));
        }

        /// <summary>Seconds left until an absolute time (0 when past).</summary>
        public static int Left(JsonNode time)
        {
            return System.Math.Max(0, Int(time) - Now);
        }
    }
}
