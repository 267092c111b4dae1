// Stand-in for the game's server: productions on fields, production buildings and stables, trees,
// and the batch of production calls (PROTOCOL.md section 5).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        #region plant, produce, feed

        private JsonObject production__getRecipes(JsonObject data)
        {
            return Pick(Config, "recipes");
        }

        private JsonObject production__plantField(JsonObject data)
        {
            return StartProduction(Int(data["id"]), Int(data["itemID"]), false, "plantSeed", "plantSeedFail");
        }

        private JsonObject production__plantFieldForCoins(JsonObject data)
        {
            return StartProduction(Int(data["id"]), Int(data["itemID"]), true, "plantSeed", "plantSeedFail");
        }

        private JsonObject production__produce(JsonObject data)
        {
            return StartProduction(Int(data["uniqueID"]), Int(data["recipeID"]), false, "produce", "productionFail");
        }

        private JsonObject production__produceForCoins(JsonObject data)
        {
            return StartProduction(Int(data["uniqueID"]), Int(data["recipeID"]), true, "produce", "productionFail");
        }

        private JsonObject production__feed(JsonObject data)
        {
            return StartProduction(Int(data["uniqueID"]), Int(data["recipeID"]), false, "feed", "feedFail");
        }

        private JsonObject production__feedForCoins(JsonObject data)
        {
            return StartProduction(Int(data["uniqueID"]), Int(data["recipeID"]), true, "feed", "feedFail");
        }

        /// <summary>
        /// Starts a recipe on a structure that makes it and has a free slot: takes the ingredients
        /// (forCoins: those lacking are paid in coins) and adds a production ready after the
        /// recipe's duration. Lacking ingredients otherwise: the fail answer with what is missing.
        /// </summary>
        private JsonObject StartProduction(int uniqueID, int recipeID, bool forCoins, string success, string fail)
        {
            JsonObject structure = Structure(uniqueID);
            JsonObject recipe = structure == null ? null : Recipe(structure, recipeID);
            if (recipe == null || ((JsonArray)structure["productions"]).Count >= Slots(structure))
            {
                return null;
            }
            JsonObject missing = Missing(new JsonObject { ["money"] = 0, ["items"] = recipe["ingredients"].DeepClone() });
            int coins = missing == null ? 0 : CoinsCost(missing);
            if (missing != null && !forCoins)
            {
                return Repeating(new JsonObject { ["response"] = fail, ["missing"] = missing["items"].DeepClone(), ["recipeID"] = recipeID, ["coinsCost"] = coins });
            }
            if (coins > Int(Player["coins"]))
            {
                return null;
            }
            JsonObject answer = new JsonObject { ["response"] = success, ["uniqueID"] = uniqueID };
            JsonArray changes = new JsonArray();
            foreach (JsonNode item in (JsonArray)recipe["ingredients"])
            {
                int taken = Math.Min(Int(item["amount"]), Amount(Int(item["itemID"])));
                if (taken > 0)
                {
                    changes.Add(ItemEntry(Int(item["itemID"]), -taken));
                }
            }
            ChangeItems(answer, changes);
            Add(Player, "coins", -coins);
            ((JsonArray)structure["productions"]).Add(new JsonObject { ["id"] = Int(Farm["nextProductionID"]), ["recipeID"] = recipeID, ["itemID"] = Int(recipe["itemID"]), ["start"] = Now, ["end"] = Now + Int(recipe["duration"]) });
            Add(Farm, "nextProductionID", 1);
            answer["all"] = Productions(structure);
            return Repeating(answer);
        }

        /// <summary>
        /// The recipe a structure makes, as {itemID, amount, duration, ingredients}: a field plants
        /// a crop (the recipe id is the item's id; one seed gives the item's amount), a production
        /// building uses the recipes of its type, a stable those of an animal it keeps.
        /// </summary>
        private JsonObject Recipe(JsonObject structure, int recipeID)
        {
            if (Kind(structure) == "field")
            {
                JsonObject item = Find((JsonArray)Config["items"], "id", recipeID);
                return item == null || Int(item["structure"] ?? 0) != Int(structure["type_id"]) ? null
                    : new JsonObject { ["itemID"] = recipeID, ["amount"] = Int(item["amount"]), ["duration"] = Int(item["duration"]), ["ingredients"] = new JsonArray(ItemEntry(recipeID, 1)) };
            }
            JsonObject recipe = Find((JsonArray)Config["recipes"], "recipeID", recipeID);
            int animalID = recipe == null ? 0 : Int(recipe["animalID"]);
            bool kept = animalID > 0 && Find((JsonArray)structure["animals"] ?? new JsonArray(), "animal_id", animalID) != null;
            return recipe == null || Int(recipe["structureID"]) != Int(structure["type_id"]) || (Kind(structure) == "stable") != kept ? null : recipe;
        }

        /// <summary>Productions a structure runs at once: a field 4, a stable one per animal, a building one per level.</summary>
        private int Slots(JsonObject structure)
        {
            int slots = Kind(structure) == "field" ? 4 : Kind(structure) == "stable" ? 0 : Int(structure["level"]);
            foreach (JsonNode animal in (JsonArray)structure["animals"] ?? new JsonArray())
            {
                slots += Int(animal["animal_amount"]);
            }
            return slots;
        }

        #endregion

        #region batch

        /// <summary>
        /// The batched production calls in order. Started productions come back under newCrops
        /// (fields) or newProductions (buildings and stables) to replace the client's placeholders;
        /// the ids of calls that were refused under warnings.
        /// </summary>
        private JsonObject batch__processCalls(JsonObject data)
        {
            JsonArray crops = new JsonArray();
            JsonArray made = new JsonArray();
            JsonArray warnings = new JsonArray();
            foreach (JsonNode call in (JsonArray)data["requests"])
            {
                JsonObject args = (JsonObject)call["data"];
                bool done;
                switch ((string)call["request"])
                {
                    case "production__plantField":
                        done = Started(crops, "crops", production__plantField(args), "plantSeed");
                        break;
                    case "production__produce":
                        done = Started(made, "productions", production__produce(args), "produce");
                        break;
                    case "production__feed":
                        done = Started(made, "productions", production__feed(args), "feed");
                        break;
                    case "production__harvestSeeds":
                        done = Collect(Int(args["id"]), args["plantID"]);
                        break;
                    case "production__collect":
                    case "production__take":
                        done = Collect(Int(args["uniqueID"]), args["productionID"]);
                        break;
                    default:
                        done = false;
                        break;
                }
                if (!done)
                {
                    warnings.Add(Int(call["requestID"]));
                }
            }
            JsonObject answer = new JsonObject();
            if (crops.Count > 0)
            {
                answer["newCrops"] = crops;
            }
            if (made.Count > 0)
            {
                answer["newProductions"] = made;
            }
            if (warnings.Count > 0)
            {
                answer["warnings"] = warnings;
            }
            return Repeating(answer);
        }

        /// <summary>Lists the production a start answer added (the last of its "all") under its structure.</summary>
        private static bool Started(JsonArray list, string key, JsonObject started, string success)
        {
            if (started == null || (string)started["response"] != success)
            {
                return false;
            }
            JsonArray all = (JsonArray)started["all"];
            list.Add(new JsonObject { ["uniqueID"] = Int(started["uniqueID"]), [key] = new JsonArray(all[all.Count - 1].DeepClone()) });
            return true;
        }

        /// <summary>
        /// Takes a structure's production (none named: those whose time is up) into the storage:
        /// the recipe's amount of the item, and the item's XP; the amount counts toward harvest (a field's) or produce tasks.
        /// </summary>
        private bool Collect(int uniqueID, JsonNode productionID)
        {
            JsonArray productions = (JsonArray)Structure(uniqueID)?["productions"];
            if (productions == null || (productionID != null && Find(productions, "id", Int(productionID)) == null))
            {
                return false;
            }
            foreach (JsonNode production in new List<JsonNode>(productions))
            {
                if (productionID == null ? Int(production["end"]) <= Now : Int(production["id"]) == Int(productionID))
                {
                    JsonObject recipe = Recipe(Structure(uniqueID), Int(production["recipeID"] ?? production["itemID"]));
                    productions.Remove(production);
                    ChangeItems(new JsonObject(), new JsonArray(ItemEntry(Int(recipe["itemID"]), Int(recipe["amount"]))));
                    AddPoints(Int(Find((JsonArray)Config["items"], "id", Int(recipe["itemID"]))["harvest_xp"]));
                    Progress(Kind(Structure(uniqueID)) == "field" ? "harvest" : "produce", Int(recipe["itemID"]), Int(recipe["amount"]));
                }
            }
            return true;
        }

        #endregion

        #region abort, finish at once

        /// <summary>Ends a production and gives its ingredients back.</summary>
        private JsonObject production__abortProduction(JsonObject data)
        {
            JsonObject structure = Structure(Int(data["uniqueID"]));
            JsonObject production = RunningProduction(data, "productionID");
            if (production == null)
            {
                return null;
            }
            ((JsonArray)structure["productions"]).Remove(production);
            JsonObject answer = new JsonObject { ["uniqueID"] = Int(structure["uniqueID"]), ["productionID"] = Int(production["id"]) };
            ChangeItems(answer, Recipe(structure, Int(production["recipeID"] ?? production["itemID"]))["ingredients"].DeepClone().AsArray());
            return answer;
        }

        private JsonObject production__getInstantCost(JsonObject data)
        {
            return FinishCost(data, "productID", "productionID");
        }

        private JsonObject production__growthPrice(JsonObject data)
        {
            return FinishCost(data, "id", "plantID");
        }

        private JsonObject production__getMakefatCost(JsonObject data)
        {
            return FinishCost(data, "productionID", "productionID");
        }

        private JsonObject production__instantProduction(JsonObject data)
        {
            return FinishNow(data, "productID");
        }

        private JsonObject production__giantGrowth(JsonObject data)
        {
            return FinishNow(data, "id");
        }

        private JsonObject production__makeFat(JsonObject data)
        {
            return FinishNow(data, "productionID");
        }

        /// <summary>The production of data's uniqueID whose id is data[key]; null if none.</summary>
        private JsonObject RunningProduction(JsonObject data, string key)
        {
            JsonArray productions = (JsonArray)Structure(Int(data["uniqueID"]))?["productions"];
            return productions == null ? null : Find(productions, "id", Int(data[key]));
        }

        /// <summary>Coins to finish a production at once, for the time it has left.</summary>
        private JsonObject FinishCost(JsonObject data, string key, string answerKey)
        {
            JsonObject production = RunningProduction(data, key);
            return production == null ? null : new JsonObject { ["cost"] = SkipPrice(Left(production["end"])), [answerKey] = Int(production["id"]) };
        }

        /// <summary>Finishes a production at once for its coins.</summary>
        private JsonObject FinishNow(JsonObject data, string key)
        {
            JsonObject production = RunningProduction(data, key);
            if (production == null || SkipPrice(Left(production["end"])) > Int(Player["coins"]))
            {
                return null;
            }
            Add(Player, "coins", -SkipPrice(Left(production["end"])));
            production["end"] = Now;
            return Repeating(new JsonObject { ["uniqueID"] = Int(data["uniqueID"]), ["all"] = Productions(Structure(Int(data["uniqueID"]))) });
        }

        #endregion

        #region trees

        /// <summary>
        /// Picks a tree with crops left (an empty one: nothing): its fruit (the item grown on its type) and XP, unless
        /// the silo is full; then its cooldown, one crop fewer. The fruit counts toward harvest tasks.
        /// </summary>
        private JsonObject production__harvestBush(JsonObject data)
        {
            JsonObject tree = Structure(Int(data["uniqueID"]));
            JsonObject fruit = tree == null || Kind(tree) != "tree" ? null : Find((JsonArray)Config["items"], "structure", Int(tree["type_id"]));
            if (fruit == null)
            {
                return null;
            }
            JsonObject answer = new JsonObject { ["uniqueID"] = Int(tree["uniqueID"]) };
            if (Int(tree["cycles"] ?? 0) <= 0)
            {
                return Repeating(answer);
            }
            if (Stored(true) + Int(fruit["amount"]) > Int(Farm["silo"]["maxAmount"]))
            {
                answer["warning"] = "silo";
                return Repeating(answer);
            }
            ChangeItems(answer, new JsonArray(ItemEntry(Int(fruit["id"]), Int(fruit["amount"]))));
            AddPoints(Int(fruit["harvest_xp"]));
            Progress("harvest", Int(fruit["id"]), Int(fruit["amount"]));
            answer["cooldown"] = (double)Int(fruit["duration"]);
            tree["start"] = Now;
            tree["ready"] = Now + Int(fruit["duration"]);
            Add(tree, "cycles", -1);
            return Repeating(answer);
        }

        private JsonObject production__getSkipTreePrice(JsonObject data)
        {
            JsonObject tree = Structure(Int(data["uniqueID"]));
            return tree?["ready"] == null ? null : new JsonObject { ["cost"] = SkipPrice(Left(tree["ready"])), ["uniqueID"] = Int(tree["uniqueID"]) };
        }

        /// <summary>Ends a tree's cooldown for coins (an empty tree's: nothing).</summary>
        private JsonObject production__skipTreeCooldown(JsonObject data)
        {
            JsonObject tree = Structure(Int(data["uniqueID"]));
            if (tree?["ready"] == null || SkipPrice(Left(tree["ready"])) > Int(Player["coins"]))
            {
                return null;
            }
            if (Int(tree["cycles"] ?? 0) > 0)
            {
                Add(Player, "coins", -SkipPrice(Left(tree["ready"])));
                tree["ready"] = Now;
            }
            return Repeating(new JsonObject { ["uniqueID"] = Int(tree["uniqueID"]) });
        }

        #endregion
    }
}
