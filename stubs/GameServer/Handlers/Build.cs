// Stand-in for the game's server: build mode, decorations, land extensions, obstacles and ruins
// (PROTOCOL.md section 9).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        #region buildmode

        /// <summary>Places a structure; one bought but never placed stops being "unplaced".</summary>
        private JsonObject buildmode__moveObject(JsonObject data)
        {
            JsonObject structure = Structure(Int(data["id"]));
            if (structure == null)
            {
                return null;
            }
            structure["x"] = Int(data["x"]);
            structure["y"] = Int(data["y"]);
            structure["rotation"] = Int(data["dir"]);
            structure.Remove("unplaced");
            return Repeating(new JsonObject());
        }

        /// <summary>A bought structure found no room: it becomes a gift to place later.</summary>
        private JsonObject buildmode__noSpaceToPlace(JsonObject data)
        {
            foreach (JsonNode structure in new List<JsonNode>((JsonArray)Farm["structures"]))
            {
                if (structure["unplaced"] != null)
                {
                    ((JsonArray)Farm["structures"]).Remove(structure);
                    NewGift("", "typeID", Int(structure["type_id"]));
                }
            }
            return Repeating(user__checkGifts(data));
        }

        private JsonObject buildmode__upgrade(JsonObject data)
        {
            return UpgradeStructure(data, false);
        }

        private JsonObject buildmode__upgradeForCoins(JsonObject data)
        {
            return UpgradeStructure(data, true);
        }

        /// <summary>Raises a structure a level for the upgrade's money, coins and items (or its coins alone); a storage gets the new capacity.</summary>
        private JsonObject UpgradeStructure(JsonObject data, bool forCoins)
        {
            JsonObject structure = Structure(Int(data["id"]));
            JsonObject upgrade = structure == null ? null : Upgrade(structure);
            if (upgrade == null || Int(upgrade["coins"]) > Int(Player["coins"]))
            {
                return null;
            }
            JsonObject missing = Missing(upgrade);
            if (!forCoins && missing != null)
            {
                return new JsonObject { ["response"] = "upgradeFail", ["missing"] = missing, ["uniqueID"] = Int(structure["uniqueID"]), ["coinsCost"] = Int(upgrade["coins"]) };
            }
            JsonObject answer = new JsonObject { ["response"] = "upgradeBuilding", ["uniqueID"] = Int(structure["uniqueID"]) };
            Pay(answer, forCoins ? new JsonObject { ["money"] = 0, ["coins"] = Int(upgrade["coins"]) } : upgrade);
            Add(structure, "level", 1);
            answer["upgradeLevel"] = Int(structure["level"]);
            if (upgrade["newCapacity"] != null)
            {
                Farm[Kind(structure)]["maxAmount"] = Int(upgrade["newCapacity"]);
                answer["capacity"] = Int(upgrade["newCapacity"]);
            }
            JsonNode next = Structure(structure, true)["upgrade"];
            if (next != null)
            {
                answer["upgrade"] = next.DeepClone();
            }
            return Repeating(answer);
        }

        #endregion

        #region decoration

        /// <summary>A structure gives back half of its shop money.</summary>
        private JsonObject decoration__getRefundAmount(JsonObject data)
        {
            JsonObject structure = Structure(Int(data["uniqueID"]));
            return structure == null ? null : new JsonObject { ["refunds"] = new JsonObject { ["money"] = Refund(structure), ["coins"] = 0 } };
        }

        private JsonObject decoration__destroy(JsonObject data)
        {
            JsonObject structure = Structure(Int(data["uniqueID"]));
            if (structure == null || Kind(structure) == "main")
            {
                return null;
            }
            Add(Player, "money", Refund(structure));
            ((JsonArray)Farm["structures"]).Remove(structure);
            return Repeating(new JsonObject());
        }

        private JsonObject decoration__work(JsonObject data)
        {
            return WorkDecoration(data, false);
        }

        private JsonObject decoration__workRefillable(JsonObject data)
        {
            return WorkDecoration(data, true);
        }

        /// <summary>
        /// Collects a decoration: its XP and drops (the likeliest drop, into the shelter unless it
        /// is full), then its cooldown; a refillable one uses up a cycle ("cycle" counts the used ones).
        /// </summary>
        private JsonObject WorkDecoration(JsonObject data, bool refillable)
        {
            JsonObject structure = Structure(Int(data["uniqueID"]));
            JsonObject type = structure == null ? null : Find((JsonArray)Config["decorations"], "typeID", Int(structure["type_id"]));
            if (type == null || (refillable && Int(structure["cycle"] ?? 0) >= Int(type["maxCycles"])))
            {
                return null;
            }
            JsonObject answer = new JsonObject { ["uniqueID"] = Int(structure["uniqueID"]), ["ready"] = (double)Int(type["cooldown"]) };
            JsonArray drops = new JsonArray();
            JsonNode best = null;
            foreach (JsonNode drop in (JsonArray)type["drops"])
            {
                best = Int(drop["chance"]) > Int(best?["chance"] ?? 0) ? drop : best;
            }
            if (best != null && Int(type["drop_amount"]) > 0)
            {
                if (Stored(false) + Int(type["drop_amount"]) > Int(Farm["shelter"]["maxAmount"]))
                {
                    answer["warning"] = "shelter";
                }
                else
                {
                    drops.Add(ItemEntry(Int(best["itemID"]), Int(type["drop_amount"])));
                }
            }
            ChangeItems(answer, drops);
            AddPoints(Int(type["points"]));
            structure["start"] = Now;
            structure["ready"] = Now + Int(type["cooldown"]);
            if (refillable)
            {
                Add(structure, "cycle", 1);
            }
            return Repeating(answer);
        }

        /// <summary>Refills a decoration's cycles for its refill money.</summary>
        private JsonObject decoration__refill(JsonObject data)
        {
            JsonObject structure = Structure(Int(data["uniqueID"]));
            JsonObject type = structure == null ? null : Find((JsonArray)Config["decorations"], "typeID", Int(structure["type_id"]));
            if (type == null || type["refill"] == null || Int(type["refill"]) > Int(Player["money"]))
            {
                return null;
            }
            Add(Player, "money", -Int(type["refill"]));
            structure["cycle"] = 0;
            structure["ready"] = Now;
            return Repeating(new JsonObject { ["uniqueID"] = Int(structure["uniqueID"]), ["ready"] = 0.0, ["cycle"] = Int(structure["cycle"]), ["cycleMax"] = Int(type["maxCycles"]) });
        }

        private int Refund(JsonObject structure)
        {
            JsonObject entry = Find("shop", "typeID", Int(structure["type_id"]));
            return entry == null ? 0 : Int(entry["cost"]["money"]) / 2;
        }

        /// <summary>How many items the silo (or the shelter) holds.</summary>
        public int Stored(bool silo)
        {
            int stored = 0;
            foreach (JsonNode item in ItemList(silo))
            {
                stored += Int(item["amount"]);
            }
            return stored;
        }

        #endregion

        #region extension

        private JsonObject extension__getExtensionPrice(JsonObject data)
        {
            return new JsonObject { ["next"] = Config["extensionPrice"].DeepClone() };
        }

        private JsonObject extension__buyExtension(JsonObject data)
        {
            return BuyExtension(data, false);
        }

        private JsonObject extension__buyForCoins(JsonObject data)
        {
            return BuyExtension(data, true);
        }

        /// <summary>Buys a purchasable area for the price's money and items (or its coins); the structures on it join the farm.</summary>
        private JsonObject BuyExtension(JsonObject data, bool forCoins)
        {
            JsonObject extension = Find("extensions", "extensionID", Int(data["extensionID"]));
            JsonObject price = (JsonObject)Config["extensionPrice"];
            if (extension == null || (bool)extension["owned"] || Int(extension["open"]) != 1 || (forCoins && Int(price["coins"]) > Int(Player["coins"])))
            {
                return null;
            }
            JsonObject missing = Missing(price);
            if (!forCoins && missing != null)
            {
                return new JsonObject { ["response"] = "extensionFail", ["missing"] = missing, ["extensionID"] = Int(extension["extensionID"]), ["coinsCost"] = Int(price["coins"]) };
            }
            JsonObject answer = new JsonObject { ["response"] = "buyExtension", ["extensionID"] = Int(extension["extensionID"]) };
            Pay(answer, forCoins ? new JsonObject { ["money"] = 0, ["coins"] = Int(price["coins"]) } : new JsonObject { ["money"] = Int(price["money"]), ["items"] = price["items"].DeepClone() });
            extension["owned"] = true;
            extension["open"] = 0;
            JsonArray structures = new JsonArray();
            foreach (JsonNode structure in (JsonArray)extension["structures"] ?? new JsonArray())
            {
                ((JsonArray)Farm["structures"]).Add(structure.DeepClone());
                structures.Add(Structure((JsonObject)structure, false));
            }
            extension.Remove("structures");
            answer["structures"] = structures;
            return Repeating(answer);
        }

        #endregion

        #region obstacles

        private JsonObject obstacles__destroyObstacle(JsonObject data)
        {
            return DestroyObstacle(data, false);
        }

        private JsonObject obstacles__destroyObstacleForCoins(JsonObject data)
        {
            return DestroyObstacle(data, true);
        }

        /// <summary>Starts removing an obstacle for its money and items (or its coins).</summary>
        private JsonObject DestroyObstacle(JsonObject data, bool forCoins)
        {
            JsonObject structure = Structure(Int(data["uniqueID"]));
            JsonObject cost = structure == null ? null : Find((JsonArray)Config["obstacles"], "typeID", Int(structure["type_id"]));
            if (cost == null || structure["end"] != null || (forCoins && Int(cost["coins"]) > Int(Player["coins"])))
            {
                return null;
            }
            JsonObject missing = Missing(cost);
            if (!forCoins && missing != null)
            {
                return new JsonObject { ["response"] = "destroyFail", ["missing"] = missing, ["uniqueID"] = Int(structure["uniqueID"]), ["coinsCost"] = Int(cost["coins"]) };
            }
            JsonObject answer = new JsonObject { ["response"] = "destroyObstacle", ["uniqueID"] = Int(structure["uniqueID"]), ["end"] = Int(cost["duration"]) };
            Pay(answer, forCoins ? new JsonObject { ["money"] = 0, ["coins"] = Int(cost["coins"]) } : new JsonObject { ["money"] = Int(cost["money"]), ["items"] = cost["items"].DeepClone() });
            structure["end"] = Now + Int(cost["duration"]);
            return Repeating(answer);
        }

        /// <summary>An obstacle whose removal was started is gone.</summary>
        private JsonObject obstacles__finishObstacle(JsonObject data)
        {
            JsonObject structure = Structure(Int(data["uniqueID"]));
            if (structure == null || structure["end"] == null)
            {
                return null;
            }
            ((JsonArray)Farm["structures"]).Remove(structure);
            return Repeating(new JsonObject { ["uniqueID"] = Int(structure["uniqueID"]) });
        }

        private JsonObject obstacles__getCooldownPrice(JsonObject data)
        {
            JsonObject structure = Structure(Int(data["uniqueID"]));
            return structure == null || structure["end"] == null ? null : new JsonObject { ["price"] = SkipPrice(Left(structure["end"])) };
        }

        /// <summary>Ends an obstacle's removal timer for coins.</summary>
        private JsonObject obstacles__skipCooldown(JsonObject data)
        {
            JsonObject structure = Structure(Int(data["uniqueID"]));
            if (structure == null || structure["end"] == null || SkipPrice(Left(structure["end"])) > Int(Player["coins"]))
            {
                return null;
            }
            Add(Player, "coins", -SkipPrice(Left(structure["end"])));
            structure["end"] = Now;
            return Repeating(new JsonObject { ["uniqueID"] = Int(structure["uniqueID"]) });
        }

        private JsonObject obstacles__renovate(JsonObject data)
        {
            return Renovate(data, false);
        }

        private JsonObject obstacles__renovateForCoins(JsonObject data)
        {
            return Renovate(data, true);
        }

        /// <summary>Starts renovating a ruin for its money and items (or their worth in coins).</summary>
        private JsonObject Renovate(JsonObject data, bool forCoins)
        {
            JsonObject structure = Structure(Int(data["uniqueID"]));
            JsonObject cost = structure == null ? null : Find((JsonArray)Config["ruins"], "typeID", Int(structure["type_id"]));
            if (cost == null || structure["end"] != null || (forCoins && CoinsCost(cost) > Int(Player["coins"])))
            {
                return null;
            }
            JsonObject missing = Missing(cost);
            if (!forCoins && missing != null)
            {
                return new JsonObject { ["response"] = "renovatingFail", ["missing"] = missing, ["uniqueID"] = Int(structure["uniqueID"]), ["coinsCost"] = CoinsCost(cost) };
            }
            JsonObject answer = new JsonObject { ["response"] = "renovatingSuccess",
                ["ruinData"] = new JsonObject { ["unique_id"] = Int(structure["uniqueID"]), ["finishtime"] = Int(cost["duration"]) } };
            Pay(answer, forCoins ? new JsonObject { ["money"] = 0, ["coins"] = CoinsCost(cost) } : new JsonObject { ["money"] = Int(cost["money"]), ["items"] = cost["items"].DeepClone() });
            structure["end"] = Now + Int(cost["duration"]);
            return Repeating(answer);
        }

        private JsonObject obstacles__renovationSkipPrice(JsonObject data)
        {
            return obstacles__getCooldownPrice(data);
        }

        /// <summary>Ends a renovation at once for coins.</summary>
        private JsonObject obstacles__renovationSkip(JsonObject data)
        {
            JsonObject structure = Structure(Int(data["uniqueID"]));
            if (structure == null || structure["end"] == null || SkipPrice(Left(structure["end"])) > Int(Player["coins"]))
            {
                return null;
            }
            Add(Player, "coins", -SkipPrice(Left(structure["end"])));
            return obstacles__finishRenovation(data);
        }

        /// <summary>A ruin under renovation becomes the building type the ruin config names.</summary>
        private JsonObject obstacles__finishRenovation(JsonObject data)
        {
            JsonObject structure = Structure(Int(data["uniqueID"]));
            JsonObject ruin = structure == null ? null : Find((JsonArray)Config["ruins"], "typeID", Int(structure["type_id"]));
            if (ruin == null || structure["end"] == null)
            {
                return null;
            }
            structure.Remove("end");
            structure["type_id"] = Int(ruin["newID"]);
            structure["name"] = (string)Find((JsonArray)Config["buildings"], "typeID", Int(ruin["newID"]))["name"];
            structure["productions"] = new JsonArray();
            JsonObject answer = new JsonObject { ["ruinChange"] = new JsonObject { ["uniqueID"] = Int(structure["uniqueID"]), ["newStructureID"] = Int(ruin["newID"]) } };
            JsonObject upgrade = Upgrade(structure);
            if (upgrade != null)
            {
                answer["upgrade"] = new JsonObject { ["money"] = Int(upgrade["money"]), ["items"] = upgrade["items"].DeepClone() };
            }
            return Repeating(answer);
        }

        #endregion

        /// <summary>Coins to skip a timer: one per started ten minutes, at least one.</summary>
        public static int SkipPrice(int seconds)
        {
            return System.Math.Max(1, (seconds + 599) / 600);
        }

        /// <summary>A cost's money and items (at their price) in coins, rounded up.</summary>
        public int CoinsCost(JsonObject cost)
        {
            int money = Int(cost["money"]);
            foreach (JsonNode item in (JsonArray)cost["items"] ?? new JsonArray())
            {
                money += Int(item["amount"]) * Int(Find((JsonArray)Config["items"], "id", Int(item["itemID"]))["money"]);
            }
            int rate = Int(Config["moneyPerCoin"]);
            return (money + rate - 1) / rate;
        }
    }
}
