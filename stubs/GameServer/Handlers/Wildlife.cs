// Stand-in for the game's server: pets and wildlife quests (PROTOCOL.md section 13). "wildlife" is
// the quest on the farm now; "wildlifeQuests" lists the quests to come, the first of them being
// the one on the farm until it starts ("wildlifeQuest" then holds its data, and it goes round to
// the end of the list).
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        #region pets

        private JsonObject wildlife__petStatus(JsonObject data)
        {
            JsonObject answer = Pick(Farm, "dogs", "cats");
            SetTimers(answer["dogs"], Left, "sleep");
            SetTimers(answer["cats"], Left, "sleep");
            return Repeating(answer);
        }

        private JsonObject wildlife__wakeUpKitten(JsonObject data)
        {
            return WakeUp(data, "cats", "cat");
        }

        private JsonObject wildlife__wakeUpDog(JsonObject data)
        {
            return WakeUp(data, "dogs", "dog");
        }

        /// <summary>A pet woken up stays awake for its money interval.</summary>
        private JsonObject WakeUp(JsonObject data, string list, string kind)
        {
            JsonObject pet = Find(list, "id", Int(data["id"]));
            if (pet == null)
            {
                return null;
            }
            pet["sleep"] = At(Config[kind + "MoneyInterval"]);
            return new JsonObject { [kind] = SetTimers(pet.DeepClone(), Left, "sleep") };
        }

        /// <summary>Names a pet anew for the rename cost in coins.</summary>
        private JsonObject wildlife__renamePet(JsonObject data)
        {
            string kind = (string)data["type"];
            JsonObject pet = kind == "cat" || kind == "dog" ? Find(kind + "s", "id", Int(data["petID"])) : null;
            if (pet == null || Int(Config["renameAnimalCost"]) > Int(Player["coins"]))
            {
                return null;
            }
            Add(Player, "coins", -Int(Config["renameAnimalCost"]));
            pet["name"] = (string)data["name"];
            return Repeating(new JsonObject { ["petType"] = kind, ["petID"] = Int(pet["id"]), ["newName"] = (string)pet["name"] });
        }

        #endregion

        #region cat and dog quests

        private JsonObject wildlife__startCatQuest(JsonObject data)
        {
            return StartWildlife("cat");
        }

        private JsonObject wildlife__startDogQuest(JsonObject data)
        {
            return StartWildlife("dog");
        }

        private JsonObject wildlife__finishCatQuest(JsonObject data)
        {
            return FinishPetQuest(data, "cat", "cats", "newKitty");
        }

        private JsonObject wildlife__finishDogQuest(JsonObject data)
        {
            return FinishPetQuest(data, "dog", "dogs", "newDog");
        }

        /// <summary>
        /// Ends a running cat or dog quest: "keep" makes the animal a pet of that name for its
        /// price in coins, "reward" pays the reward (money, else XP). The next quest comes.
        /// </summary>
        private JsonObject FinishPetQuest(JsonObject data, string kind, string list, string newKey)
        {
            JsonObject quest = RunningWildlife(kind);
            bool keep = (string)data["choice"] == "keep";
            if (quest == null || (keep && Int(quest["price"]) > Int(Player["coins"])))
            {
                return null;
            }
            JsonObject answer = new JsonObject();
            if (keep)
            {
                int id = 1;
                foreach (JsonNode pet in (JsonArray)Farm[list])
                {
                    id = System.Math.Max(id, Int(pet["id"]) + 1);
                }
                JsonObject newPet = new JsonObject { ["id"] = id, ["name"] = (string)data["name"], ["type"] = Int(quest["type"]), ["last_payout"] = 0, ["sleep"] = 0 };
                ((JsonArray)Farm[list]).Add(newPet);
                Add(Player, "coins", -Int(quest["price"]));
                answer[newKey] = newPet.DeepClone();
            }
            else if ((string)quest["rewardType"] == "money")
            {
                Add(Player, "money", Int(quest["reward"]));
            }
            else
            {
                AddPoints(Int(quest["reward"]));
            }
            return Repeating(NextWildlife(answer));
        }

        #endregion

        #region deer quest

        private JsonObject wildlife__startDeerQuest(JsonObject data)
        {
            return StartWildlife("deer");
        }

        /// <summary>
        /// Feeds the deer its items (coins set: their worth in coins instead); lacking them: what is
        /// missing. Each feeding leaves one less; the deer is hungry again after its interval and
        /// leaves if not fed within its window after that.
        /// </summary>
        private JsonObject wildlife__feedDeer(JsonObject data)
        {
            JsonObject quest = RunningWildlife("deer");
            if (quest == null || Int(quest["feed_amounts"]) <= 0)
            {
                return null;
            }
            JsonObject cost = new JsonObject { ["money"] = 0, ["items"] = quest["items"].DeepClone() };
            JsonObject missing = Missing(cost);
            JsonObject answer = new JsonObject();
            if (data["coins"] != null)
            {
                if (CoinsCost(cost) > Int(Player["coins"]))
                {
                    return null;
                }
                Add(Player, "coins", -CoinsCost(cost));
            }
            else if (missing != null)
            {
                return Repeating(new JsonObject { ["missing"] = missing["items"].DeepClone(), ["coinsCost"] = CoinsCost(cost) });
            }
            else
            {
                Pay(answer, cost);
            }
            Add(quest, "feed_amounts", -1);
            quest["next_feeding"] = At(quest["interval"]);
            quest["next_feeding_fail"] = At(quest["interval"]) + Int(quest["window"]);
            return Repeating(With(answer, "wildlife__getQuest"));
        }

        /// <summary>The deer fed as often as it wanted leaves and pays its reward in XP; the next quest comes.</summary>
        private JsonObject wildlife__finishDeerQuest(JsonObject data)
        {
            JsonObject quest = RunningWildlife("deer");
            if (quest == null || Int(quest["feed_amounts"]) > 0)
            {
                return null;
            }
            AddPoints(Int(quest["reward"]));
            return Repeating(NextWildlife(new JsonObject()));
        }

        /// <summary>The deer leaves unfed or hungry, or abandoned before its start (its data goes to the end of the quests to come); the next quest comes.</summary>
        private JsonObject wildlife__abortDeerQuest(JsonObject data)
        {
            JsonNode wildlife = Farm["wildlife"];
            if (wildlife == null || (string)wildlife["type"] != "deer")
            {
                return null;
            }
            if (Int(wildlife["running"]) != 1)
            {
                ((JsonArray)Farm["wildlifeQuests"]).Add(Pop("wildlifeQuests"));
            }
            return NextWildlife(new JsonObject());
        }

        #endregion

        /// <summary>
        /// Starts the quest on the farm if it is of that kind and not running: its data goes to the end
        /// of the quests to come, to come again; a deer is hungry at once and leaves if not fed within its window.
        /// </summary>
        private JsonObject StartWildlife(string kind)
        {
            JsonNode wildlife = Farm["wildlife"];
            if (wildlife == null || (string)wildlife["type"] != kind || Int(wildlife["running"]) == 1)
            {
                return null;
            }
            JsonNode started = Pop("wildlifeQuests");
            ((JsonArray)Farm["wildlifeQuests"]).Add(started);
            JsonObject quest = (JsonObject)started["quest"].DeepClone();
            if (kind == "deer")
            {
                quest["next_feeding"] = Now;
                quest["next_feeding_fail"] = At(quest["window"]);
            }
            wildlife["start"] = Now;
            wildlife["running"] = 1;
            Farm["wildlifeQuest"] = quest;
            return new JsonObject { ["wildlifeQuest"] = SetTimers(quest.DeepClone(), Left, "next_feeding", "next_feeding_fail") };
        }

        /// <summary>The data of the running quest of that kind; null if none.</summary>
        private JsonObject RunningWildlife(string kind)
        {
            JsonNode wildlife = Farm["wildlife"];
            return wildlife == null || (string)wildlife["type"] != kind || Int(wildlife["running"]) != 1 ? null : (JsonObject)Farm["wildlifeQuest"];
        }

        /// <summary>Ends the running quest: the first quest to come is on the farm after its delay (none: no quest); its state goes into answer.</summary>
        private JsonObject NextWildlife(JsonObject answer)
        {
            Farm.Remove("wildlifeQuest");
            Farm.Remove("wildlife");
            JsonArray next = (JsonArray)Farm["wildlifeQuests"];
            if (next.Count > 0)
            {
                Farm["wildlife"] = new JsonObject { ["type"] = (string)next[0]["type"], ["start"] = At(next[0]["delay"]), ["running"] = 0 };
            }
            return With(answer, "wildlife__getQuest");
        }
    }
}
