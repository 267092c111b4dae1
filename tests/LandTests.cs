using System;
using System.Linq;
using FarmArray = System.Text.Json.Nodes.JsonArray;
using FarmObject = System.Text.Json.Nodes.JsonObject;
using Xunit;
using static GameSession;

/// <summary>
/// Jobs D1-D4: obstacles and ruins, land extensions, decorations, trees and bushes.
/// </summary>
public class LandTests
{
    private static bool OnFarm(GameSession game, int uniqueID)
    {
        // Scans the server farm's structures array for a matching uniqueID; the cast reads the
        // JSON number as an int.
        return game.Server.Farm["structures"].AsArray().Any(structure => (int)structure["uniqueID"] == uniqueID);
    }

    [Fact]
    public void AnObstacleIsClearedForItsCostAndGoneOnceItsTimerRanOut()
    {
        using (GameSession game = Farm())
        {
            game.Run("tap stone");
            Assert.Contains("window GUIObstacles | 1/1 | 50/50", game.Run("show"));
            game.Run("click GUIObstacles.OnClickRemove");
            // The window showed 50/50, and the money line reads 450 once removal starts.
            Assert.Contains("money 450", game.Run("show"));

            // The 61-second wait lets the clearing timer run out, so the second tap sends the
            // finish request.
            game.Run("wait 61");
            game.Run("tap stone");

            Assert.Single(game.Server.Received("obstacles__finishObstacle"));
            // The stone uses 11 both as its uniqueID on the server and as its Data.ID in the game,
            // and it must be gone from both.
            Assert.False(OnFarm(game, 11));
            Assert.DoesNotContain(BuildingManager.Buildings, building => building.Data.ID == 11);
        }
    }

    [Fact]
    public void ARuinIsRenovatedAndItsSkippedTimerTurnsItIntoTheBarn()
    {
        using (GameSession game = Farm())
        {
            game.Run("tap oldbarn");
            Assert.Contains("window GUIRenovateRuin | 2/2 | 100/100 | Renovate the oldbarn? | Renovate (level 3)", game.Run("show"));
            game.Run("click GUIRenovateRuin.OnClickRenovate");

            // More than 5 s left: a tap offers to finish it for coins.
            game.Run("tap oldbarn");
            Assert.Contains("window GUIFinishObstacle | 1 | Finish the renovation now?", game.Run("show"));
            game.Run("click GUIFinishObstacle.OnClickAccelerate");

            // The accelerate click sends no request of its own under this name; only the renovate
            // request is checked.
            Assert.Single(game.Server.Received("obstacles__renovate"));
            Assert.Contains("money 400, coins 19", game.Run("show"));
            // After the skip, building 12 is a BuildingProduction of type 32 instead of a ruin.
            Assert.IsType<BuildingProduction>(BuildingManager.Buildings.Single(building => building.Data.ID == 12));
            Assert.Equal(32, BuildingManager.Buildings.Single(building => building.Data.ID == 12).Data.Type);
        }
    }

    [Fact]
    public void ARuinAboveThePlayersLevelIsNotRenovated()
    {
        // At level 2, below the ruin's level 3, the window shows the level requirement in place of
        // the renovate label.
        using (GameSession game = Farm(farm => farm["player"]["level"] = 2))
        {
            game.Run("tap oldbarn");
            string shown = game.Run("show");
            Assert.Contains("window GUIRenovateRuin | 2/2 | 100/100 | Renovate the oldbarn? | Your farm needs level 3.", shown);
            Assert.DoesNotContain("Renovate (level 3)", shown);
        }
    }

    [Fact]
    public void ABoughtExtensionIsOwnedAndThePlotBeyondItBecomesPurchasable()
    {
        using (GameSession game = Farm())
        {
            // Plot 7 borders no owned land yet.
            game.Run("tap extension7");
            // Tapping a plot that touches no owned land opens no extension menu.
            Assert.DoesNotContain("GUIExtensionMenu", game.Run("show"));

            game.Run("tap extension6");
            Assert.Contains("window GUIExtensionMenu | 1/1 | 300/300 | 10/10", game.Run("show"));
            game.Run("click GUIExtensionMenu.OnClickExtend");
            Assert.Contains("money 200", game.Run("show"));

            game.Run("tap extension7");
            Assert.Contains("window GUIExtensionMenu", game.Run("show"));
            // The request names plot 6, and owning 6 is what lets plot 7 open its menu.
            Assert.Equal(6, (int)game.Server.Received("extension__buyExtension").Single()["extensionID"]);
            Assert.True(ExtensionManager.Extensions.Single(extension => extension.Data.ID == 6).Data.Owned);
        }
    }

    [Fact]
    public void AnExtensionTheMoneyDoesNotCoverIsBoughtForCoins()
    {
        // With only 100 money, the extend click opens the premium window; paying there leaves
        // money at 100 and sets coins to 10.
        using (GameSession game = Farm(farm => farm["player"]["money"] = 100))
        {
            game.Run("tap extension5");
            game.Run("click GUIExtensionMenu.OnClickExtend");
            Assert.Contains("window GUIProduceWithPremium | 200 | 10", game.Run("show"));
            game.Run("click GUIProduceWithPremium.OnClickProduce");

            Assert.Contains("money 100, coins 10", game.Run("show"));
            Assert.Single(game.Server.Received("extension__buyForCoins"));
            // The stone on the new plot joins the farm.
            Assert.Contains(BuildingManager.Buildings, building => building.Data.ID == 16);
        }
    }

    [Fact]
    public void AWellIsCollectedUntilUsedUpThenRefilledAndFlowersAreCollectedByThePin()
    {
        using (GameSession game = Farm())
        {
            game.Run("tap well");
            // Each collect raises the used count, here from 2/3 to 3/3, and a full well shows the
            // refill option.
            Assert.Contains("Used 2/3", game.Run("show"));
            game.Run("click GUIDecoration.OnClickCollect");

            game.Run("tap well");
            Assert.Contains("Used 3/3 | 10", game.Run("show"));
            game.Run("click GUIDecoration.OnClickRefill");
            // Clicking the action pin of decoration #2 collects the flowers without opening a
            // menu.
            game.Run("click BuildingDecoration#2.Action");

            // Filtering by prefix leaves only the decoration requests, which must come in the
            // order of the clicks above.
            Assert.Equal(new[] { "decoration__workRefillable", "decoration__refill", "decoration__work" },
                game.Server.Log.Select(request => (string)request["request"]).Where(name => name.StartsWith("decoration__")).ToArray());
            Assert.Contains("XP 73, money 490", game.Run("show"));
            Assert.Equal(2, game.Server.Amount(43));
            game.Run("tap well");
            // The refill set the well back to 0 of 3 uses.
            Assert.Contains("Used 0/3", game.Run("show"));
        }
    }

    [Fact]
    public void ATreeIsHarvestedFromItsMenuAndItsCooldownSkippedForCoins()
    {
        using (GameSession game = Farm())
        {
            game.Run("tap appletree");
            Assert.Contains("window GUITreeMenu | appletree | Crops left: 3", game.Run("show"));
            game.Run("click GUIRingMenuProduction.OnClickCollect");
            // Each collect lowers the remaining crops by one, here from 3 to 2.
            Assert.Contains("Crops left: 2", game.Run("show"));

            game.Run("click GUIRingMenuProduction.OnClickFinishInstant");
            Assert.Contains("window GUIFinishImmediately | 1", game.Run("show"));
            game.Run("click GUIFinishImmediately.OnClickFinish");

            Assert.Single(game.Server.Received("production__harvestBush"));
            Assert.Single(game.Server.Received("production__skipTreeCooldown"));
            Assert.Contains("XP 72, money 500, coins 19", game.Run("show"));
            Assert.Equal(4, game.Server.Amount(20));
            // The skip sets the tree's Duration to zero; the cast is needed because Decorations
            // holds the base type.
            Assert.Equal(0f, ((DecorationManager.TreeDecoration)DecorationManager.Decorations.Single(decoration => decoration.BuildingID == 13)).Duration);
        }
    }
}
