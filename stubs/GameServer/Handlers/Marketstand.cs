// Stand-in for the game's server: the player's own market stall (PROTOCOL.md section 12). A stall
// is a marketplace structure with its message, money taken, next slot price and slots.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        private JsonObject marketstand__getMarketInfo(JsonObject data)
        {
            JsonObject market = Market(data);
            return market == null ? null : MarketInventory(new JsonObject { ["message"] = (string)market["message"], ["nextSlotPrice"] = Int(market["nextSlotPrice"]) }, data);
        }

        private JsonObject marketstand__setMessage(JsonObject data)
        {
            JsonObject market = Market(data);
            if (market == null)
            {
                return null;
            }
            market["message"] = (string)data["message"];
            return new JsonObject { ["uniqueID"] = Int(market["uniqueID"]), ["message"] = (string)market["message"] };
        }

        /// <summary>Offers items from the storage in an empty slot that holds that many, for the market fee (a share of the price) in money.</summary>
        private JsonObject marketstand__insertItem(JsonObject data)
        {
            JsonObject slot = MarketSlot(data);
            int amount = Int(data["amount"]);
            int fee = (int)Math.Ceiling(Int(data["price"]) * (double)Config["marketFee"]);
            if (slot == null || slot["inventory"] != null || amount <= 0 || amount > Int(slot["size"]) || amount > Amount(Int(data["itemID"])) || fee > Int(Player["money"]))
            {
                return null;
            }
            JsonObject answer = new JsonObject();
            Pay(answer, new JsonObject { ["money"] = fee, ["items"] = new JsonArray(ItemEntry(Int(data["itemID"]), amount)) });
            slot["inventory"] = new JsonObject { ["itemID"] = Int(data["itemID"]), ["amount"] = amount, ["price"] = Int(data["price"]) };
            return Repeating(MarketInventory(answer, data));
        }

        /// <summary>Takes an offer back into the storage; already sold: "somebody bought it before you".</summary>
        private JsonObject marketstand__removeItem(JsonObject data)
        {
            JsonObject slot = MarketSlot(data);
            if (slot == null)
            {
                return null;
            }
            JsonNode offer = slot["inventory"];
            if (offer == null)
            {
                return new JsonObject { ["warning"] = "somebody bought it before you" };
            }
            slot.Remove("inventory");
            JsonObject answer = new JsonObject();
            ChangeItems(answer, new JsonArray(ItemEntry(Int(offer["itemID"]), Int(offer["amount"]))));
            return MarketInventory(answer, data);
        }

        /// <summary>A new slot for coins, like the last one but empty.</summary>
        private JsonObject marketstand__buyMarketSlot(JsonObject data)
        {
            JsonObject market = Market(data);
            if (market == null || Int(market["nextSlotPrice"]) > Int(Player["coins"]))
            {
                return null;
            }
            JsonArray slots = (JsonArray)market["slots"];
            JsonObject slot = (JsonObject)slots[slots.Count - 1].DeepClone();
            slot["slot_id"] = Int(slot["slot_id"]) + 1;
            slot.Remove("inventory");
            slots.Add(slot);
            Add(Player, "coins", -Int(market["nextSlotPrice"]));
            return Repeating(MarketInventory(new JsonObject(), data));
        }

        private JsonObject marketstand__upgradeSlot(JsonObject data)
        {
            return UpgradeSlot(data, false);
        }

        private JsonObject marketstand__upgradeSlotForCoins(JsonObject data)
        {
            return UpgradeSlot(data, true);
        }

        /// <summary>A slot's upgrade to its new size, for its money, coins and items (or its coins alone); lacking them: upgradeSlotFail.</summary>
        private JsonObject UpgradeSlot(JsonObject data, bool forCoins)
        {
            JsonObject slot = MarketSlot(data);
            JsonObject upgrade = (JsonObject)slot?["upgrade"];
            if (upgrade == null || Int(upgrade["coins"]) > Int(Player["coins"]))
            {
                return null;
            }
            JsonObject missing = Missing(upgrade);
            if (!forCoins && missing != null)
            {
                return new JsonObject { ["response"] = "upgradeSlotFail", ["missing"] = missing, ["uniqueID"] = Int(data["uniqueID"]), ["coinsCost"] = Int(upgrade["coins"]), ["slot"] = Int(slot["slot_id"]) };
            }
            JsonObject answer = new JsonObject();
            Pay(answer, forCoins ? new JsonObject { ["coins"] = Int(upgrade["coins"]) } : upgrade);
            slot["size"] = Int(upgrade["newSize"]);
            slot.Remove("upgrade");
            return Repeating(MarketInventory(answer, data));
        }

        /// <summary>The money the stall took goes to the player.</summary>
        private JsonObject marketstand__receiveMoney(JsonObject data)
        {
            JsonObject market = Market(data);
            if (market == null)
            {
                return null;
            }
            Add(Player, "money", Int(market["money"]));
            market["money"] = 0;
            return Repeating(new JsonObject { ["uniqueID"] = Int(market["uniqueID"]) });
        }

        /// <summary>The player's stall of data's uniqueID; null if none.</summary>
        private JsonObject Market(JsonObject data)
        {
            JsonObject market = Structure(Int(data["uniqueID"]));
            return market?["slots"] == null ? null : market;
        }

        /// <summary>The slot data names of the player's stall; null if none.</summary>
        private JsonObject MarketSlot(JsonObject data)
        {
            JsonObject market = Market(data);
            return market == null ? null : Find((JsonArray)market["slots"], "slot_id", Int(data["slot"]));
        }

        /// <summary>Adds the stall's uniqueID and slots to answer.</summary>
        private JsonObject MarketInventory(JsonObject answer, JsonObject data)
        {
            JsonObject market = Market(data);
            answer["uniqueID"] = Int(market["uniqueID"]);
            answer["marketInventory"] = market["slots"].DeepClone();
            return answer;
        }
    }
}
