/*
 * Scenario tests for fields, production buildings, animals and the storage, driven through
 * GameSession commands on the fixed farm. Drop is the command that drags recipe n of the open ring
 * menu onto the drop area. Recipe finds a recipe in the farm config so a test can shorten its
 * duration or change its item before the start. Production actions are checked through Batched,
 * which unpacks every batch__processCalls request into function-and-parameters strings, while
 * actions paid in diamonds or started from the last item are checked as direct requests outside
 * any batch.
 */
using System;
using System.Linq;
using FarmArray = System.Text.Json.Nodes.JsonArray;
using FarmObject = System.Text.Json.Nodes.JsonObject;
using Xunit;
using static GameSession;

/// <summary>
/// Jobs C1-C8: fields, production buildings, animals, selling an animal, finishing at once,
/// aborting, the storage and upgrades; and the batch of production calls they rest on.
/// </summary>
public class ProductionTests
{
    /// <summary>
    /// {0} is the position of the recipe in the ring menu, as in #1 for the first one.
    /// </summary>
    private const string Drop = "click GUIRingMenuRecipe#{0}.OnDragDropRelease spriteDropArea";

    private static FarmObject Recipe(FarmObject farm, int recipeID)
    {
        // First throws when no recipe has that ID.
        return (FarmObject)farm["config"]["recipes"].AsArray().First(recipe => (int)recipe["recipeID"] == recipeID);
    }

    /// <summary>A request's parameters as "key=value" by key (the game sends them in no fixed order).</summary>
    private static string Data(FarmObject data)
    {
        // Keys are sorted ordinally and ssid is left out, so a call compares as a fixed string
        // such as id=5,itemID=1.
        return string.Join(",", data.Where(entry => entry.Key != "ssid").OrderBy(entry => entry.Key, StringComparer.Ordinal).Select(entry => entry.Key + "=" + entry.Value));
    }

    /// <summary>The inner calls of every batch the server received.</summary>
    private static string[] Batched(GameSession game)
    {
        // Calls come out in the order of the batches and, inside each batch, in the order of its
        // calls.
        return game.Server.Received("batch__processCalls").SelectMany(batch => batch["requests"].AsArray()).Select(call => call["request"] + " " + Data((FarmObject)call["data"])).ToArray();
    }

    [Fact]
    public void FieldsAreHarvestedByPinPlantedAndHarvestedInBatchesAndTheSiloShowsTheCrop()
    {
        using (GameSession game = Farm())
        {
            // The first field, building 4, already holds a crop that its action harvests. Then
            // field 5 is tapped and seed 1 is planted on it.
            game.Run("click BuildingField#1.Action");
            game.Run("tap 5");
            game.Run(string.Format(Drop, 1));
            Assert.Contains("window GUIRingMenu | 13 | 6 | 00:01:00", game.Run("show"));
            game.Run("wait 60");
            game.Run("click GUIRingMenuProduction#1.OnClickCollect");
            game.Run("click GUIRingMenu.OnClickClose");
            // The wait gives the batch time to go out before the silo and the server's calls are
            // read.
            game.Run("wait 3");
            game.Run("tap silo");

            // The silo holds 27 of 50 against 24 at start, and wheat stands at 15 both on screen
            // and on the server.
            Assert.Contains("window GUIStorageMenu | 27 / 50 | 15 | 6 | 3 | 2 | 1 | storage_head_silo", game.Run("show"));
            // All three actions went in batches: field 4 harvested, seed 1 planted on field 5, and
            // field 5 harvested as plant 10.
            Assert.Equal(new[] { "production__harvestSeeds id=4,plantID=1", "production__plantField id=5,itemID=1", "production__harvestSeeds id=5,plantID=10" }, Batched(game));
            Assert.Equal(15, (int)game.Server.Farm["items"]["1"]);
        }
    }

    [Fact]
    public void ASeedForAFullFieldJumpsToTheNextFreeFieldsMenu()
    {
        using (GameSession game = Farm())
        {
            game.Run("tap 5");
            // Five seeds are dropped on field 5. A drop it has no room for opens the jump window.
            for (int seed = 0; seed < 5; seed++)
                game.Run(string.Format(Drop, 1));
            Assert.Contains("window GUIJumpToNextBuilding", game.Run("show"));
            game.Run("click GUIJumpToNextBuilding.JumpToNextBuilding");

            Assert.Contains("window GUIRingMenu", game.Run("show"));
            // The jump selects field 4 and does not harvest it.
            Assert.Equal(4, GameManager.SelectedBuilding.Data.ID);
            Assert.DoesNotContain(Batched(game), call => call.StartsWith("production__harvestSeeds id=4"));
        }
    }

    [Fact]
    public void SeedsTheStorageLacksArePlantedForDiamonds()
    {
        // With no seed 2 in storage, the drop asks for diamonds. production__plantFieldForCoins
        // goes out for field 5 outside any batch, and coins fall from 20 to 19.
        using (GameSession game = Farm(farm => farm["items"]["2"] = 0))
        {
            game.Run("tap 5");
            game.Run(string.Format(Drop, 2));
            Assert.Contains("window GUIProduceWithPremium | 1 | 1 | popup_premiumProduce_desc", game.Run("show"));
            game.Run("click GUIProduceWithPremium.OnClickProduce");

            Assert.Contains("window GUIRingMenu | 12 | 0 | 00:02:00", game.Run("show"));
            Assert.Single(game.Server.Received("production__plantField"));
            Assert.Equal(5, (int)game.Server.Received("production__plantFieldForCoins").Single()["id"]);
            Assert.Empty(game.Server.Received("batch__processCalls"));
            Assert.Equal(19, (int)game.Server.Player["coins"]);
        }
    }

    [Fact]
    public void BakeryProducesInABatchOffersTheUpgradeWhenFullAndCollectsTheBread()
    {
        // Recipe 100 is shortened to 10 seconds so one wait finishes it.
        using (GameSession game = Farm(farm => Recipe(farm, 100)["duration"] = 10))
        {
            game.Run("tap bakery");
            game.Run(string.Format(Drop, 1));
            // The second drop finds the bakery queue full and offers an upgrade instead, so only
            // one produce call is batched.
            game.Run(string.Format(Drop, 1));
            Assert.Contains("window GUIFullQueue | popup_queue_BuildingUpgrade", game.Run("show"));
            game.Run("click GUIFullQueue.Close");
            game.Run("wait 10");
            game.Run("click GUIRingMenuProduction#1.OnClickCollect");

            Assert.Contains("window GUIRingMenu | 3", game.Run("show"));
            // Production 10 is the one the produce created, and its collect brings item 25 to 3 on
            // the server.
            Assert.Equal(new[] { "production__produce recipeID=100,uniqueID=6", "production__collect productionID=10,uniqueID=6" }, Batched(game));
            Assert.Equal(3, (int)game.Server.Farm["items"]["25"]);
        }
    }

    [Fact]
    public void TheLastSeedsOpenTheLastItemWindowWhichProducesOnRequest()
    {
        using (GameSession game = Farm(farm =>
        {
            farm["items"]["1"] = 3;
            // With only 3 seeds and an empty bakery queue, this drop uses the last seeds and opens
            // the last-item window.
            farm["structures"][3]["productions"] = new FarmArray();
        }))
        {
            game.Run("tap bakery");
            game.Run(string.Format(Drop, 1));
            Assert.Contains("window GUILastItem", game.Run("show"));
            game.Run("click GUILastItem.OnClickPremium");

            Assert.Contains("window GUIRingMenu | 2 | 00:02:00", game.Run("show"));
            // The premium choice sends produce directly for building 6, not in a batch, and the
            // server's seed count falls to 0.
            Assert.Equal(6, (int)game.Server.Received("production__produce").Single()["uniqueID"]);
            Assert.Empty(game.Server.Received("batch__processCalls"));
            Assert.Equal(0, (int)game.Server.Farm["items"]["1"]);
        }
    }

    [Fact]
    public void ChickensAreFedInABatchThatReturnsTheirProductionAndTheEggsAreTaken()
    {
        using (GameSession game = Farm(farm => Recipe(farm, 101)["duration"] = 10))
        {
            game.Run("tap coop");
            game.Run(string.Format(Drop, 1));
            // Feeding adds production 10 to building 7 at once, before any wait.
            Assert.Contains(ProductionManager.Productions, production => production.BuildingID == 7 && production.ID == 10);
            game.Run("wait 10");
            game.Run("click GUIRingMenuProduction#1.OnClickCollect");

            Assert.Contains("window GUIRingMenu | 2", game.Run("show"));
            Assert.Equal(new[] { "production__feed recipeID=101,uniqueID=7", "production__take productionID=10,uniqueID=7" }, Batched(game));
            Assert.Equal(2, (int)game.Server.Farm["items"]["26"]);
        }
    }

    [Fact]
    public void SellingTheLastAnimalLeavesAnEmptyStable()
    {
        // With one animal left, selling it leaves the coop's animal list empty.
        using (GameSession game = Farm(farm => farm["structures"][6]["animals"][0]["animal_amount"] = 1))
        {
            game.Run("tap coop");
            game.Run("click GUIRingMenuProduction#1.OnClickSellAnimal");
            Assert.Contains("window GUIDeleteBuilding | popup_sellAnimal_head | popup_sellAnimal_desc | popup_sellAnimal_btn | 15", game.Run("show"));
            game.Run("click GUIDeleteBuilding.OnClickDelete");
            game.Run("wait 3");
            game.Run("tap coop");

            string shown = game.Run("show");
            Assert.Contains("window GUIEmptyStable", shown);
            // The sale pays the 15 shown in the window: 500 + 15 = 515 money.
            Assert.Contains("money 515", shown);
            Assert.Equal(7, (int)game.Server.Received("shop__sellAnimal").Single()["uniqueID"]);
            Assert.Empty(game.Server.Structure(7)["animals"].AsArray());
        }
    }

    [Fact]
    public void AGrowingFieldIsFinishedAtOnceForDiamonds()
    {
        using (GameSession game = Farm())
        {
            game.Run("tap 5");
            game.Run(string.Format(Drop, 2));
            // Finishing costs 1 diamond, so coins go from 20 to 19. production__giantGrowth is
            // sent for production 10 on building 5, whose remaining duration drops to at most 1.
            game.Run("click GUIRingMenuProduction#1.OnClickFinishInstant");
            Assert.Contains("window GUIFinishImmediately | 1", game.Run("show"));
            game.Run("click GUIFinishImmediately.OnClickFinish");

            Assert.Contains("coins 19", game.Run("show"));
            Assert.Equal("id=10,uniqueID=5", Data(game.Server.Received("production__giantGrowth").Single()));
            Assert.Contains(ProductionManager.Productions, production => production.BuildingID == 5 && production.ID == 10 && production.Duration <= 1);
        }
    }

    [Fact]
    public void AnAbortedProductionGivesItsSeedBack()
    {
        using (GameSession game = Farm())
        {
            game.Run("tap 5");
            game.Run(string.Format(Drop, 2));
            game.Run("click GUIRingMenuProduction#1.OnClickAbort");
            Assert.Contains("window GUICancelProduction", game.Run("show"));
            game.Run("click GUICancelProduction.OnClickAbort");

            // The ring's second count is back at 6 once the seed is returned, and production 10 is
            // gone both locally and on the server.
            Assert.Contains("window GUIRingMenu | 12 | 6", game.Run("show"));
            Assert.Equal(10, (int)game.Server.Received("production__abortProduction").Single()["productionID"]);
            Assert.DoesNotContain(ProductionManager.Productions, production => production.BuildingID == 5);
            Assert.Empty(game.Server.Structure(5)["productions"].AsArray());
        }
    }

    [Fact]
    public void TheSiloListsItsItemsAndTrashingWheatGivesExperience()
    {
        using (GameSession game = Farm())
        {
            game.Run("tap silo");
            // At start the silo holds 24 of 50, 12 of them wheat.
            Assert.Contains("window GUIStorageMenu | 24 / 50 | 12 | 6 | 3 | 2 | 1 | storage_head_silo", game.Run("show"));
            game.Run("click GUIStorageMenuItem#1.OnClickTrash");
            Assert.Contains("window GUIItemConvert | itemConvert_headSilo | itemConvert_infoSilo | wheat (12x)", game.Run("show"));
            // Donating one wheat: the silo goes from 24 to 23, wheat from 12 to 11, XP shows 71,
            // and user__trashItem carries amount 1.
            game.Run("click GUIItemConvert.OnClickDonate");

            string shown = game.Run("show");
            Assert.Contains("window GUIStorageMenu | 23 / 50 | 11", shown);
            Assert.Contains("XP 71", shown);
            Assert.Equal("amount=1,itemID=1", Data(game.Server.Received("user__trashItem").Single()));
        }
    }

    [Fact]
    public void AHarvestIntoAFullSiloOpensTheFullStorageWindowWhichLeadsToTheUpgrade()
    {
        // With room for 25 and 24 stored, the harvest does not fit. The full-storage window opens,
        // no batch is sent and field 4 keeps its production.
        using (GameSession game = Farm(farm => farm["silo"]["maxAmount"] = 25))
        {
            game.Run("click BuildingField#1.Action");
            Assert.Contains("window GUIFullStorage", game.Run("show"));
            // The jump opens the silo and its upgrade window together.
            game.Run("click GUIFullStorage.JumpToStorage");

            string shown = game.Run("show");
            Assert.Contains("window GUIStorageMenu | 24 / 25", shown);
            Assert.Contains("window GUIUpgradeMenu", shown);
            Assert.Empty(game.Server.Received("batch__processCalls"));
            Assert.Single(game.Server.Structure(4)["productions"].AsArray());
        }
    }

    [Fact]
    public void AShelterItemIsCollectedWhileTheSiloIsFull()
    {
        using (GameSession game = Farm(farm =>
        {
            // Recipe 100 now makes item 40, and the silo limit of 21 is below the 24 stored. The
            // collect still goes through, and item 40 ends at 4 on the server.
            Recipe(farm, 100)["duration"] = 10;
            Recipe(farm, 100)["itemID"] = 40;
            farm["silo"]["maxAmount"] = 21;
        }))
        {
            game.Run("tap bakery");
            game.Run(string.Format(Drop, 1));
            game.Run("wait 10");
            game.Run("click GUIRingMenuProduction#1.OnClickCollect");

            Assert.DoesNotContain("window GUIFullStorage", game.Run("show"));
            Assert.Equal(4, (int)game.Server.Farm["items"]["40"]);
        }
    }

    [Fact]
    public void UpgradingTheSiloRaisesItsCapacityInTheReopenedStock()
    {
        using (GameSession game = Farm())
        {
            game.Run("tap silo");
            game.Run("click GUIUpgradeButton.OnClickUpgrade");
            // All upgrade needs are met, and the +30 takes the capacity from 50 to 80, while money
            // goes from 500 to 400.
            Assert.Contains("window GUIUpgradeMenu | 2/2 | 100/100 | 5/5 | Upgrade the silo | popup_upgradeSilo_desc | +30", game.Run("show"));
            game.Run("click GUIUpgradeMenu.OnClickUpgrade");

            string shown = game.Run("show");
            Assert.Contains("window GUIStorageMenu | 24 / 80", shown);
            Assert.Contains("money 400", shown);
            Assert.Equal(2, (int)game.Server.Received("buildmode__upgrade").Single()["id"]);
            Assert.Equal(80, (int)game.Server.Farm["silo"]["maxAmount"]);
        }
    }

    [Fact]
    public void AnUpgradeShortOfMoneyIsPaidInDiamonds()
    {
        // With only 50 money the upgrade is offered for 5 diamonds. Money stays at 50, coins fall
        // from 20 to 15, and buildmode__upgradeForCoins is sent for the silo, id 2.
        using (GameSession game = Farm(farm => farm["player"]["money"] = 50))
        {
            game.Run("tap silo");
            game.Run("click GUIUpgradeButton.OnClickUpgrade");
            game.Run("click GUIUpgradeMenu.OnClickUpgrade");
            Assert.Contains("window GUIProduceWithPremium | 50 | 5 | popup_premiumProduceUpgrade_desc", game.Run("show"));
            game.Run("click GUIProduceWithPremium.OnClickProduce");

            string shown = game.Run("show");
            Assert.Contains("window GUIStorageMenu | 24 / 80", shown);
            Assert.Contains("money 50, coins 15", shown);
            Assert.Equal(2, (int)game.Server.Received("buildmode__upgradeForCoins").Single()["id"]);
        }
    }

    [Fact]
    public void ABatchSentWhileTheLastOneIsStillQueuedIsNotLost()
    {
        using (GameSession game = Farm())
        {
            // Two batches are sent before any frame runs, the second while the first may still be
            // queued. Both calls arrive in order, and field 5 ends with two productions.
            NetworkRequests.PlantField(5, 1, true);
            NetworkRequests.SendBatchedRequests();
            NetworkRequests.PlantField(5, 2, true);
            NetworkRequests.SendBatchedRequests();
            game.Run("wait 1");

            Assert.Equal(new[] { "production__plantField id=5,itemID=1", "production__plantField id=5,itemID=2" }, Batched(game));
            Assert.Equal(2, game.Server.Structure(5)["productions"].AsArray().Count);
        }
    }
}
