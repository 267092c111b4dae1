// Stand-in for the game's server: friends, search, visits of a friend's farm, presents, friend
// rewards and a friend's market stall (PROTOCOL.md section 10). Each other player's "relation" to
// the player is friend, invite (asked the player), ownInvite (asked by the player), blocked or none.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        #region lists

        private JsonObject relations__getCombinedList(JsonObject data)
        {
            JsonObject answer = new JsonObject { ["blocks"] = new JsonArray(), ["friends"] = new JsonArray(), ["invites"] = new JsonArray(), ["ownInvites"] = new JsonArray(), ["slotPrice"] = Int(Player["friendSlotPrice"]) };
            foreach (JsonNode player in (JsonArray)Farm["players"])
            {
                string relation = (string)player["relation"];
                string list = relation == "blocked" ? "blocks" : relation == "friend" ? "friends" : relation == "invite" ? "invites" : relation == "ownInvite" ? "ownInvites" : null;
                if (list != null)
                {
                    JsonObject entry = new JsonObject { ["userID"] = Int(player["user_id"]), ["userName"] = (string)player["name"], ["userAvatar"] = Int(player["avatar"]), ["userLevel"] = Int(player["level"]) };
                    if (relation == "friend")
                    {
                        entry["visitStatus"] = Int(player["visitStatus"]);
                    }
                    ((JsonArray)answer[list]).Add(entry);
                }
            }
            return answer;
        }

        /// <summary>The players the player has no relation with.</summary>
        private JsonObject relations__getRandomSuggestions(JsonObject data)
        {
            JsonArray list = new JsonArray();
            foreach (JsonNode player in (JsonArray)Farm["players"])
            {
                if ((string)player["relation"] == "none")
                {
                    list.Add(new JsonObject { ["id"] = Int(player["user_id"]), ["name"] = (string)player["name"], ["level"] = Int(player["level"]), ["points"] = Int(player["points"]) });
                }
            }
            return new JsonObject { ["list"] = list };
        }

        /// <summary>The players whose name holds the searched text (case ignored).</summary>
        private JsonObject relations__searchPlayer(JsonObject data)
        {
            JsonArray list = new JsonArray();
            foreach (JsonNode player in (JsonArray)Farm["players"])
            {
                if (((string)player["name"]).Contains((string)data["string"], StringComparison.OrdinalIgnoreCase))
                {
                    list.Add(new JsonObject { ["id"] = Int(player["user_id"]), ["name"] = (string)player["name"] });
                }
            }
            return new JsonObject { ["list"] = list };
        }

        #endregion

        #region relation changes

        /// <summary>Asks a player (by id, or by name from the quick menu) to be a friend.</summary>
        private JsonObject relations__requestFriend(JsonObject data)
        {
            return Relate(data, "none", "ownInvite", "alreadyRelated");
        }

        private JsonObject relations__acceptRequest(JsonObject data)
        {
            int friends = 0;
            foreach (JsonNode player in (JsonArray)Farm["players"])
            {
                friends += (string)player["relation"] == "friend" ? 1 : 0;
            }
            if (friends >= Int(Player["maxFriends"]))
            {
                return new JsonObject { ["warning"] = "friendlistFull" };
            }
            return Relate(data, "invite", "friend", "noRequest");
        }

        private JsonObject relations__declineRequest(JsonObject data)
        {
            return Relate(data, "invite", "none", "noRequest");
        }

        /// <summary>Ends a friendship; with requests or messages set, the player is blocked too.</summary>
        private JsonObject relations__cancelFriendship(JsonObject data)
        {
            return Relate(data, "friend", data["requests"] != null || data["messages"] != null ? "blocked" : "none", "noFriend");
        }

        /// <summary>Blocks a player named in userID.</summary>
        private JsonObject relations__blockPlayer(JsonObject data)
        {
            return Relate(data, null, "blocked", "alreadyBlocked");
        }

        private JsonObject relations__unblockPlayer(JsonObject data)
        {
            return Relate(data, "blocked", "none", "notBlocked");
        }

        private JsonObject relations__cancelRequest(JsonObject data)
        {
            return Relate(data, "ownInvite", "none", "noRequest");
        }

        /// <summary>
        /// Sets the relation to the player data's userID names (an id, or a name), when it is from
        /// (null: any other than to); otherwise the warning. A new friend's visit status is 4 (new
        /// friend). Unknown player: null.
        /// </summary>
        private JsonObject Relate(JsonObject data, string from, string to, string warning)
        {
            JsonObject player = Other(data);
            if (player == null)
            {
                return null;
            }
            if (from == null ? (string)player["relation"] == to : (string)player["relation"] != from)
            {
                return new JsonObject { ["warning"] = warning };
            }
            player["relation"] = to;
            player.Remove("visitStatus");
            if (to == "friend")
            {
                player["visitStatus"] = 4;
            }
            return new JsonObject();
        }

        /// <summary>The other player data's userID names: a number is an id, a text a name; null if none.</summary>
        private JsonObject Other(JsonObject data)
        {
            string key = data["userID"].ToString();
            int id;
            return int.TryParse(key, out id) ? Find("players", "user_id", id) : FindName(key);
        }

        /// <summary>One more friend for coins.</summary>
        private JsonObject relations__buySlot(JsonObject data)
        {
            if (Int(Player["friendSlotPrice"]) > Int(Player["coins"]))
            {
                return null;
            }
            Add(Player, "coins", -Int(Player["friendSlotPrice"]));
            Add(Player, "maxFriends", 1);
            return Repeating(new JsonObject { ["maxFriends"] = Int(Player["maxFriends"]), ["slotPrice"] = Int(Player["friendSlotPrice"]) });
        }

        private JsonObject relations__friendlistBlock(JsonObject data)
        {
            Player["fl_block"] = Int(data["status"]);
            return new JsonObject { ["fl_block"] = Int(Player["fl_block"]) };
        }

        private JsonObject relations__messageBlock(JsonObject data)
        {
            Player["msg_block"] = Int(data["status"]);
            return new JsonObject { ["msg_block"] = Int(Player["msg_block"]) };
        }

        #endregion

        #region visits

        /// <summary>
        /// A friend's farm (its "farm": extensions, structures, pets, pins left), which the player
        /// visits from now on: its visit status becomes visited.
        /// </summary>
        private JsonObject relations__visitFriend(JsonObject data)
        {
            JsonObject friend = Find("players", "user_id", Int(data["userID"]));
            JsonObject farm = (JsonObject)friend?["farm"];
            if (farm == null || (string)friend["relation"] != "friend")
            {
                return null;
            }
            Farm["visiting"] = Int(friend["user_id"]);
            friend["visitStatus"] = Int(friend["visitStatus"]) == 2 || Int(friend["visitStatus"]) == 3 ? 3 : 1;
            JsonObject answer = Pick(farm, "extensions", "cats", "dogs");
            answer["remaining_pins"] = Int(farm["pins"]);
            JsonArray structures = new JsonArray();
            foreach (JsonNode structure in (JsonArray)farm["structures"])
            {
                structures.Add(Pick((JsonObject)structure, "uniqueID", "type_id", "x", "y", "rotation", "sizeX", "sizeY", "gift", "production", "animals", "produces"));
            }
            answer["structures"] = structures;
            return answer;
        }

        /// <summary>The farm of the friend the player visits; null if none.</summary>
        private JsonObject VisitedFarm()
        {
            return Farm["visiting"] == null ? null : (JsonObject)Find("players", "user_id", Int(Farm["visiting"]))?["farm"];
        }

        /// <summary>Clicks pins (animals) of a friend's farm: each gives a friend heart, pinMoney and pinPoints.</summary>
        private void ClickPins(JsonNode farm, int pins)
        {
            Add((JsonObject)farm, "pins", -pins);
            Add(Player, "friendpoints", pins);
            Add(Player, "money", pins * Int(Config["pinMoney"]));
            AddPoints(pins * Int(Config["pinPoints"]));
        }

        private JsonObject relations__clickPin(JsonObject data)
        {
            JsonObject farm = VisitedFarm();
            if (farm == null || Int(farm["pins"]) <= 0)
            {
                return null;
            }
            ClickPins(farm, 1);
            return Repeating(new JsonObject { ["newAmount"] = Int(Player["friendpoints"]), ["remaining_pins"] = Int(farm["pins"]) });
        }

        /// <summary>For coins, every friend not yet visited counts as visited and its pins as clicked.</summary>
        private JsonObject relations__clickAllPins(JsonObject data)
        {
            if (Int(Config["clickAllPinsCost"]) > Int(Player["coins"]))
            {
                return null;
            }
            Add(Player, "coins", -Int(Config["clickAllPinsCost"]));
            foreach (JsonNode friend in (JsonArray)Farm["players"])
            {
                if ((string)friend["relation"] == "friend" && (Int(friend["visitStatus"]) == 0 || Int(friend["visitStatus"]) == 2))
                {
                    friend["visitStatus"] = Int(friend["visitStatus"]) == 2 ? 3 : 1;
                    if (friend["farm"] != null)
                    {
                        ClickPins(friend["farm"], Int(friend["farm"]["pins"]));
                    }
                }
            }
            return Repeating(new JsonObject());
        }

        /// <summary>
        /// The visit log of a friend for the last week: per day, whether the player and the friend
        /// visited; today's from the visit status, earlier days from the farm's "visits".
        /// </summary>
        private JsonObject relations__getVisitLog(JsonObject data)
        {
            JsonObject friend = Find("players", "user_id", Int(data["userID"]));
            if ((string)friend?["relation"] != "friend")
            {
                return null;
            }
            int status = Int(friend["visitStatus"]);
            JsonObject list = new JsonObject { [DateTime.UtcNow.ToString("yyyy-MM-dd")] = new JsonObject { ["user"] = status == 1 || status == 3, ["friend"] = status == 2 || status == 3 } };
            for (int day = 1; day < 7; day++)
            {
                string date = DateTime.UtcNow.AddDays(-day).ToString("yyyy-MM-dd");
                list[date] = friend["farm"]?["visits"]?[date]?.DeepClone() ?? new JsonObject { ["user"] = false, ["friend"] = false };
            }
            return new JsonObject { ["list"] = list };
        }

        private JsonObject relations__getPossiblePresents(JsonObject data)
        {
            return new JsonObject { ["possibleGifts"] = Farm["presents"].DeepClone(), ["priceMulti"] = 1.0 };
        }

        /// <summary>Gives a present on a building of the visited farm that has room for one, for its price; it brings friend hearts.</summary>
        private JsonObject relations__givePresent(JsonObject data)
        {
            JsonObject present = Find("presents", "id", Int(data["presentID"]));
            JsonObject farm = VisitedFarm();
            JsonObject building = farm == null ? null : Find((JsonArray)farm["structures"], "uniqueID", Int(data["uniqueID"]));
            if (present == null || building?["gift"] == null || !(bool)building["gift"]
                || Int(present["price_money"]) > Int(Player["money"]) || Int(present["price_coins"]) > Int(Player["coins"]))
            {
                return null;
            }
            building["gift"] = false;
            Add(Player, "money", -Int(present["price_money"]));
            Add(Player, "coins", -Int(present["price_coins"]));
            Add(Player, "friendpoints", Int(present["hearts"]));
            return Repeating(new JsonObject { ["heartsGained"] = Int(present["hearts"]), ["uniqueID"] = Int(building["uniqueID"]) });
        }

        #endregion

        #region friend rewards

        /// <summary>The friend hearts and the reward cards (type points, money, coins or item).</summary>
        private JsonObject relations__getRewardData(JsonObject data)
        {
            return new JsonObject { ["friendRewards"] = new JsonArray(new JsonObject { ["amount"] = Int(Player["friendpoints"]), ["rewards"] = Farm["friendRewards"].DeepClone() }) };
        }

        /// <summary>
        /// Turns the next closed card: the first for free when the hearts are full (friendRewardHearts),
        /// any other for friendRewardCost coins (coins set).
        /// </summary>
        private JsonObject relations__open(JsonObject data)
        {
            JsonObject card = Find("friendRewards", "opened", 0);
            if (card == null)
            {
                return null;
            }
            bool free = Find("friendRewards", "opened", 1) == null && Int(Player["friendpoints"]) >= Int(Farm["friendRewardHearts"]);
            int cost = free ? 0 : Int(Farm["friendRewardCost"]);
            if (cost > 0 && (data["coins"] == null || cost > Int(Player["coins"])))
            {
                return new JsonObject { ["response"] = "openFail", ["cost"] = cost };
            }
            Add(Player, "coins", -cost);
            card["opened"] = 1;
            return Repeating(new JsonObject { ["rewardID"] = Int(card["id"]) });
        }

        /// <summary>Pays the turned cards' rewards, closes them and spends the hearts; none turned: a warning.</summary>
        private JsonObject relations__claim(JsonObject data)
        {
            JsonObject answer = new JsonObject();
            JsonArray items = new JsonArray();
            bool claimed = false;
            foreach (JsonNode card in (JsonArray)Farm["friendRewards"])
            {
                if (Int(card["opened"]) == 1)
                {
                    string type = (string)card["type"];
                    int amount = Int(card["amount"]);
                    if (type == "points")
                    {
                        AddPoints(amount);
                    }
                    else if (type == "money" || type == "coins")
                    {
                        Add(Player, type, amount);
                    }
                    else
                    {
                        items.Add(ItemEntry(Int(card["item"]), amount));
                    }
                    card["opened"] = 0;
                    claimed = true;
                }
            }
            if (claimed)
            {
                Player["friendpoints"] = 0;
            }
            else
            {
                answer["warning"] = "noRewardOpened";
            }
            ChangeItems(answer, items);
            return Repeating(answer);
        }

        #endregion

        #region friend's market stall

        private JsonObject relations__getMarketInfos(JsonObject data)
        {
            JsonObject market = FriendMarket(Int(data["uniqueID"]));
            return market == null ? null : new JsonObject { ["uniqueID"] = Int(market["uniqueID"]), ["message"] = (string)market["message"], ["marketInventory"] = market["slots"].DeepClone() };
        }

        /// <summary>
        /// Buys an offer of the visited friend's stall for its price: the items come to the player,
        /// the money goes to the stall. An offer no longer there as named: "somebody bought it before you".
        /// </summary>
        private JsonObject relations__buyMarketOffer(JsonObject data)
        {
            JsonObject market = FriendMarket(Int(data["uniqueID"]));
            JsonObject slot = market == null ? null : Find((JsonArray)market["slots"], "slot_id", Int(data["slot"]));
            if (slot == null || Int(data["price"]) > Int(Player["money"]))
            {
                return null;
            }
            JsonNode offer = slot["inventory"];
            if (offer == null || Int(offer["itemID"]) != Int(data["item"]) || Int(offer["amount"]) != Int(data["amount"]) || Int(offer["price"]) != Int(data["price"]))
            {
                return new JsonObject { ["warning"] = "somebody bought it before you" };
            }
            slot.Remove("inventory");
            Add(Player, "money", -Int(offer["price"]));
            Add(market, "money", Int(offer["price"]));
            JsonObject answer = new JsonObject { ["uniqueID"] = Int(market["uniqueID"]), ["marketInventory"] = market["slots"].DeepClone() };
            ChangeItems(answer, new JsonArray(ItemEntry(Int(offer["itemID"]), Int(offer["amount"]))));
            return Repeating(answer);
        }

        /// <summary>The market stall with that uniqueID on the visited farm; null if none.</summary>
        private JsonObject FriendMarket(int uniqueID)
        {
            JsonObject farm = VisitedFarm();
            JsonObject market = farm == null ? null : Find((JsonArray)farm["structures"], "uniqueID", uniqueID);
            return market?["slots"] == null ? null : market;
        }

        #endregion
    }
}
