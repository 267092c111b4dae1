// Stand-in for the game's server: customers at the trading post, trucks and the wholesale
// ("special") customer (PROTOCOL.md section 6).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        #region customers

        /// <summary>
        /// Serves a customer with the items it wants: they leave the storage and its money goes on a
        /// truck at home, which drives off; the next waiting customer takes the slot. It counts toward customer tasks.
        /// </summary>
        private JsonObject customers__serveCustomer(JsonObject data)
        {
            JsonObject quest = Find("quests", "questID", Int(data["questID"]));
            JsonObject truck = null;
            foreach (JsonNode home in (JsonArray)Farm["trucks"])
            {
                if (truck == null && Ready(home))
                {
                    truck = (JsonObject)home;
                }
            }
            if (quest == null || truck == null || Missing(new JsonObject { ["money"] = 0, ["items"] = quest["task"].DeepClone() }) != null)
            {
                return null;
            }
            JsonObject answer = new JsonObject();
            Pay(answer, new JsonObject { ["items"] = quest["task"].DeepClone() });
            Add(truck, "money", Int(quest["money"]));
            truck["return"] = At(Config["truckTravel"]);
            Progress("customer", 0, 1);
            Replace("quests", quest, "newQuests", true);
            return Repeating(With(answer, "customers__getTrucks", "customers__getQuests"));
        }

        private JsonObject customers__skipCustomer(JsonObject data)
        {
            JsonObject quest = Find("quests", "questID", Int(data["questID"]));
            if (quest == null)
            {
                return null;
            }
            Replace("quests", quest, "newQuests", true);
            return Repeating(customers__getQuests(data));
        }

        /// <summary>A waiting customer comes at once for its skip price in coins.</summary>
        private JsonObject customers__skipCustomerCooldown(JsonObject data)
        {
            JsonObject quest = Find("quests", "questID", Int(data["questID"]));
            if (quest?["skip"] == null || Left(quest["start"]) <= 0 || Int(quest["skip"]) > Int(Player["coins"]))
            {
                return null;
            }
            Add(Player, "coins", -Int(quest["skip"]));
            quest["start"] = Now;
            return Repeating(customers__getQuests(data));
        }

        /// <summary>A new slot for coins, taken by the next waiting customer (none waiting: refused).</summary>
        private JsonObject customers__buySlot(JsonObject data)
        {
            if (((JsonArray)Farm["newQuests"]).Count == 0 || Int(Farm["nextSlotPrice"]) > Int(Player["coins"]))
            {
                return null;
            }
            Add(Player, "coins", -Int(Farm["nextSlotPrice"]));
            ((JsonArray)Farm["quests"]).Add(Next("newQuests"));
            return Repeating(customers__getQuests(data));
        }

        /// <summary>
        /// Takes an entry out of a farm list; the first one waiting in the pool list (if any) takes its
        /// place. Again: the entry goes to the end of the pool, to come after the wait of the first one
        /// waiting there.
        /// </summary>
        private void Replace(string list, JsonObject entry, string pool, bool again = false)
        {
            JsonArray entries = (JsonArray)Farm[list];
            int index = entries.IndexOf(entry);
            entries.RemoveAt(index);
            if (again)
            {
                Requeue(pool, entry);
            }
            JsonNode next = Next(pool);
            if (next != null)
            {
                entries.Insert(index, next);
            }
        }

        /// <summary>Takes the first entry waiting in a pool list; its start and end (seconds from its coming) become absolute times. Null if none waits.</summary>
        private JsonNode Next(string pool)
        {
            return SetTimers(Pop(pool), At, "start", "end");
        }

        /// <summary>Puts a used entry at the end of a pool list, its start the wait of the first one waiting there (none: the config's customerCooldown).</summary>
        private void Requeue(string pool, JsonObject entry)
        {
            JsonArray entries = (JsonArray)Farm[pool];
            entry["start"] = Int(entries.Count > 0 ? entries[0]["start"] : Config["customerCooldown"]);
            entries.Add(entry);
        }

        /// <summary>Removes and returns the first entry of a farm list; null if it is empty.</summary>
        private JsonNode Pop(string list)
        {
            JsonArray entries = (JsonArray)Farm[list];
            JsonNode first = entries.Count > 0 ? entries[0] : null;
            if (first != null)
            {
                entries.RemoveAt(0);
            }
            return first;
        }

        /// <summary>Adds the answers of the handlers of those names to answer.</summary>
        private JsonObject With(JsonObject answer, params string[] names)
        {
            foreach (KeyValuePair<string, JsonNode> entry in Merge(answer, names))
            {
                answer[entry.Key] = entry.Value?.DeepClone();
            }
            return answer;
        }

        #endregion

        #region trucks

        /// <summary>The farm's own truck, or a leased one while its lease runs.</summary>
        private static bool MayDrive(JsonNode truck)
        {
            return Int(truck["truckID"]) == 1 || Left(truck["rental"]) > 0;
        }

        /// <summary>A truck at home that may drive.</summary>
        private static bool Ready(JsonNode truck)
        {
            return Left(truck["return"]) == 0 && MayDrive(truck);
        }

        private JsonObject customers__getTruckPrices(JsonObject data)
        {
            return Pick(Config, "truckPrices");
        }

        /// <summary>Leases a truck for coins: a new one, or the leased one for longer.</summary>
        private JsonObject customers__rentTruck(JsonObject data)
        {
            JsonObject lease = Find((JsonArray)Config["truckPrices"], "id", Int(data["id"]));
            if (lease == null || Int(lease["coins"]) > Int(Player["coins"]))
            {
                return null;
            }
            JsonObject truck = Find("trucks", "truckID", Int(lease["truck_id"]));
            if (truck == null)
            {
                truck = new JsonObject { ["truckID"] = Int(lease["truck_id"]), ["money"] = 0, ["return"] = 0, ["rental"] = 0 };
                ((JsonArray)Farm["trucks"]).Add(truck);
            }
            truck["rental"] = System.Math.Max(Now, Int(truck["rental"])) + Int(lease["duration"]);
            Add(Player, "coins", -Int(lease["coins"]));
            return Repeating(customers__getTrucks(data));
        }

        /// <summary>The money the trucks back home brought goes to the player.</summary>
        private JsonObject customers__getTruckMoney(JsonObject data)
        {
            foreach (JsonNode truck in (JsonArray)Farm["trucks"])
            {
                if (Int(truck["money"]) > 0 && Left(truck["return"]) == 0)
                {
                    Add(Player, "money", Int(truck["money"]));
                    truck["money"] = 0;
                }
            }
            return Repeating(customers__getTrucks(data));
        }

        /// <summary>A travelling truck is back at once for coins.</summary>
        private JsonObject customers__bringBackTruck(JsonObject data)
        {
            JsonObject truck = Find("trucks", "truckID", Int(data["truckID"]));
            if (truck == null || Left(truck["return"]) <= 0 || SkipPrice(Left(truck["return"])) > Int(Player["coins"]))
            {
                return null;
            }
            Add(Player, "coins", -SkipPrice(Left(truck["return"])));
            truck["return"] = Now;
            return Repeating(customers__getTrucks(data));
        }

        #endregion

        #region wholesale customer

        /// <summary>
        /// Serves the wholesale customer: its items leave the storage, its worth is paid as
        /// expAmount XP and the rest in money (expToMoney XP for one money); the next one waits.
        /// </summary>
        private JsonObject customers__serveSpecialCustomer(JsonObject data)
        {
            JsonObject customer = (JsonObject)Farm["specialCustomer"];
            int exp = Int(data["expAmount"]);
            if (customer == null || exp < 0 || exp > (int)(Int(customer["worth"]) * (double)customer["expToMoney"])
                || Missing(new JsonObject { ["money"] = 0, ["items"] = customer["items"].DeepClone() }) != null)
            {
                return null;
            }
            JsonObject answer = new JsonObject();
            Pay(answer, new JsonObject { ["items"] = customer["items"].DeepClone() });
            Add(Player, "money", Int(customer["worth"]) - (int)(exp / (double)customer["expToMoney"]));
            AddPoints(exp);
            NextSpecialCustomer();
            return Repeating(With(answer, "customers__getSpecialCustomer"));
        }

        private JsonObject customers__skipSpecialCustomer(JsonObject data)
        {
            if (Farm["specialCustomer"] == null)
            {
                return null;
            }
            NextSpecialCustomer();
            return customers__getSpecialCustomer(data);
        }

        private JsonObject customers__skipSpecialCustomerCooldownPrice(JsonObject data)
        {
            JsonNode customer = Farm["specialCustomer"];
            return customer == null || Left(customer["start"]) <= 0 ? null : new JsonObject { ["skipPrice"] = SkipPrice(Left(customer["start"])) };
        }

        /// <summary>The waiting wholesale customer comes at once for coins.</summary>
        private JsonObject customers__skipSpecialCustomerCooldown(JsonObject data)
        {
            JsonObject price = customers__skipSpecialCustomerCooldownPrice(data);
            if (price == null || Int(price["skipPrice"]) > Int(Player["coins"]))
            {
                return null;
            }
            Add(Player, "coins", -Int(price["skipPrice"]));
            Farm["specialCustomer"]["start"] = Now;
            return Repeating(customers__getSpecialCustomer(data));
        }

        /// <summary>The wholesale customer goes to the end of the waiting ones, to stay as long again; the first waiting one comes next.</summary>
        private void NextSpecialCustomer()
        {
            JsonObject customer = (JsonObject)Farm["specialCustomer"];
            Farm.Remove("specialCustomer");
            int stay = Int(customer["end"]) - Int(customer["start"]);
            Requeue("newSpecialCustomers", customer);
            customer["end"] = Int(customer["start"]) + stay;
            Farm["specialCustomer"] = Next("newSpecialCustomers");
        }

        #endregion
    }
}
