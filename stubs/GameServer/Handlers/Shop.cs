// Stand-in for the game's server: the shop (PROTOCOL.md section 8).
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>What a shop entry makes or holds; a locked entry (level above the player's) gets no info.</summary>
        private JsonObject shop__getInfo(JsonObject data)
        {
            JsonObject entry = ShopEntry(data);
            if (entry == null)
            {
                return null;
            }
            JsonObject answer = new JsonObject();
            if (Int(entry["level"]) > Int(Player["level"]))
            {
                return answer;
            }
            JsonObject info = new JsonObject();
            if (entry["tools"] != null)
            {
                info["tools"] = entry["tools"].DeepClone();
            }
            foreach (string key in new[] { "products", "animals", "items" })
            {
                if (entry[key] != null)
                {
                    JsonArray ids = new JsonArray();
                    foreach (JsonNode id in (JsonArray)entry[key])
                    {
                        ids.Add(Int(id).ToString());
                    }
                    info[key] = ids;
                }
            }
            answer["info"] = info;
            return answer;
        }

        /// <summary>
        /// Buys a shop entry the player's level, limit, required building and purse allow: an
        /// animal goes into its stable, a toolbox gives its tools, a building is added for the
        /// client to place.
        /// </summary>
        private JsonObject shop__buyShopItem(JsonObject data)
        {
            JsonObject entry = ShopEntry(data);
            if (entry == null || Int(entry["level"]) > Int(Player["level"]) || (entry["limit"] != null && Count(Int(entry["typeID"])) >= Int(entry["limit"]))
                || (Int(entry["required"]) > 0 && Count(Int(entry["required"])) == 0))
            {
                return null;
            }
            JsonObject cost = new JsonObject { ["money"] = Int(entry["cost"]["money"]), ["coins"] = Int(entry["cost"]["coins"]), ["items"] = entry["cost"]["tools"]?.DeepClone() ?? new JsonArray() };
            if (Missing(cost) != null || Int(cost["coins"]) > Int(Player["coins"]))
            {
                return null;
            }
            JsonObject answer = new JsonObject();
            Pay(answer, cost);
            int typeID = Int(entry["typeID"]);
            switch (Int(entry["category"]))
            {
                case 5:
                    JsonObject stable = Stable(typeID);
                    JsonObject animals = Find((JsonArray)stable["animals"], "animal_id", typeID);
                    if (animals == null)
                    {
                        ((JsonArray)stable["animals"]).Add(animals = new JsonObject { ["animal_id"] = typeID, ["animal_amount"] = 0 });
                    }
                    Add(animals, "animal_amount", 1);
                    answer["response"] = "buyAnimal";
                    answer["animalID"] = typeID;
                    answer["uniqueID"] = Int(stable["uniqueID"]);
                    break;
                case 6:
                    answer["response"] = "buyToolbox";
                    ChangeItems(answer, (JsonArray)entry["tools"]);
                    break;
                default:
                    JsonObject structure = NewStructure(typeID);
                    answer["response"] = "buyBuilding";
                    answer["uniqueID"] = Int(structure["uniqueID"]);
                    answer["typeID"] = typeID;
                    answer["sizeX"] = Int(structure["sizeX"]);
                    answer["sizeY"] = Int(structure["sizeY"]);
                    JsonObject upgrade = Upgrade(structure);
                    if (upgrade != null)
                    {
                        answer["upgrade"] = new JsonObject { ["money"] = Int(upgrade["money"]), ["items"] = upgrade["items"].DeepClone() };
                    }
                    break;
            }
            return Repeating(answer);
        }

        /// <summary>An animal sells for half its shop price.</summary>
        private JsonObject shop__sellAnimalInfo(JsonObject data)
        {
            JsonObject animal = Animal(Int(data["uniqueID"]));
            return animal == null ? null : new JsonObject { ["refundMoney"] = AnimalRefund(animal) };
        }

        /// <summary>Sells one animal of the stable; the last one leaves it empty.</summary>
        private JsonObject shop__sellAnimal(JsonObject data)
        {
            JsonObject animal = Animal(Int(data["uniqueID"]));
            if (animal == null)
            {
                return null;
            }
            Add(Player, "money", AnimalRefund(animal));
            Add(animal, "animal_amount", -1);
            if (Int(animal["animal_amount"]) == 0)
            {
                ((JsonArray)Structure(Int(data["uniqueID"]))["animals"]).Remove(animal);
            }
            return Repeating(new JsonObject { ["uniqueID"] = Int(data["uniqueID"]) });
        }

        /// <summary>Buys an offer for its price in coins: its money at once, its items and structures as gifts.</summary>
        private JsonObject shop__buySpecialOffer(JsonObject data)
        {
            JsonObject offer = Find("specialOffer", "id", Int(data["id"]));
            if (offer == null || Int(offer["price"]) > Int(Player["coins"]))
            {
                return null;
            }
            ((JsonArray)Farm["specialOffer"]).Remove(offer);
            Add(Player, "coins", -Int(offer["price"]));
            Add(Player, "money", Int(offer["money"]));
            if (offer["items"] != null)
            {
                NewGift((string)offer["name"], "items", offer["items"].DeepClone());
            }
            foreach (JsonNode structure in (JsonArray)offer["structures"] ?? new JsonArray())
            {
                for (int i = 0; i < Int(structure["amount"]); i++)
                {
                    NewGift((string)offer["name"], "typeID", Int(structure["structureID"]));
                }
            }
            return Repeating(user__checkGifts(data));
        }

        private JsonObject ShopEntry(JsonObject data)
        {
            foreach (JsonNode entry in (JsonArray)Farm["shop"])
            {
                if ((string)entry["shopID"] == data["id"].ToString())
                {
                    return (JsonObject)entry;
                }
            }
            return null;
        }

        /// <summary>The first stable of the building type whose recipes feed that animal type.</summary>
        private JsonObject Stable(int animalID)
        {
            foreach (JsonNode recipe in (JsonArray)Config["recipes"])
            {
                if (Int(recipe["animalID"]) == animalID)
                {
                    return Find("structures", "type_id", Int(recipe["structureID"]));
                }
            }
            return null;
        }

        /// <summary>The first animal entry of a stable that still holds animals; null if none.</summary>
        private JsonObject Animal(int uniqueID)
        {
            JsonObject stable = Structure(uniqueID);
            foreach (JsonNode animal in (JsonArray)stable?["animals"] ?? new JsonArray())
            {
                if (Int(animal["animal_amount"]) > 0)
                {
                    return (JsonObject)animal;
                }
            }
            return null;
        }

        private int AnimalRefund(JsonObject animal)
        {
            return Int(Find("shop", "typeID", Int(animal["animal_id"]))["cost"]["money"]) / 2;
        }

        /// <summary>Adds a gift holding a structure type ("typeID") or items ("items").</summary>
        public void NewGift(string fromUser, string key, JsonNode content)
        {
            ((JsonArray)Farm["gifts"]).Add(new JsonObject { ["giftID"] = Int(Farm["nextUniqueID"]), ["fromUser"] = fromUser, [key] = content });
            Add(Farm, "nextUniqueID", 1);
        }
    }
}
