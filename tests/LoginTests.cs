/*
 * Starts fresh devices through the GameSession constructor rather than Farm, so start-up windows
 * may appear, and checks login. The tests cover the order of start-up requests, a second start
 * that reuses the saved SSID, saved credentials that fail, and grouped loading. PlayerLine builds
 * the expected HUD text from the server's current player JSON, so it follows whatever the seed
 * set.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Job A1 (log in and load the farm) and the rules of the network queue that every job rests on.
/// </summary>
public class LoginTests
{
    /// <summary>The HUD's player line as the server's farm has the player now.</summary>
    private static string PlayerLine(GameSession game)
    {
        System.Text.Json.Nodes.JsonObject player = game.Server.Player;
        // The five fields are formatted in the same order and wording as the HUD's player line.
        return string.Format("player {0}: level {1}, XP {2}, money {3}, coins {4}", player["name"], player["level"], player["points"], player["money"], player["coins"]);
    }

    [Fact]
    public void NewDeviceLogsInLoadsTheFarmAndShowsTheHud()
    {
        using (GameSession game = new GameSession())
        {
            string shown = game.Run("show");

            Assert.Contains("window GUIActionBar", shown);
            Assert.Contains("window GUIPlayerData", shown);
            Assert.DoesNotContain("window GUILoadingScreen", shown);
            Assert.Contains(PlayerLine(game), shown);
            string[] sent = game.Server.Log.Select(request => (string)request["request"]).ToArray();
            // Only the first four requests have a fixed order; initFarm and statusUpdate just need
            // to appear somewhere later.
            Assert.Equal(new[] { "user__getTranslation", "user__login", "user__initGame", "shop__getShopInventory" }, sent.Take(4).ToArray());
            Assert.Contains("user__initFarm", sent);
            Assert.Contains("user__statusUpdate", sent);
            // The game creates one building for each structure in the server's farm.
            Assert.Equal(game.Server.Farm["structures"].AsArray().Count, BuildingManager.Buildings.Count);

            // a second start on the same device logs in with the SSID it saved
            game.Restart();
            // Restart keeps PlayerPrefs, so the second login sends the SSID stored from the first
            // login.
            Assert.Equal("ssid-1", (string)game.Server.Received("user__login").Last()["deviceID"]);
            Assert.Contains("window GUIPlayerData", game.Run("show"));
        }
    }

    [Fact]
    public void SavedNameWithAWrongPasswordOpensChangeAccountWithAPopup()
    {
        // beforeStart runs after the server starts but before the game does, so the game finds
        // these prefs at its first start.
        using (GameSession game = new GameSession(beforeStart: () =>
        {
            PlayerPrefs.SetString("username", "Farmer");
            PlayerPrefs.SetString("userpassword", "wrong");
        }))
        {
            string shown = game.Run("show");

            Assert.Contains("window GUIChangeAccount", shown);
            Assert.Contains("Wrong name or password.", shown);
        }
    }

    [Fact]
    public void GroupedLoadingReachesTheSameHud()
    {
        // With groupRequests set, loading uses initializeFarm and refreshGamestate in place of
        // initFarm.
        using (GameSession game = new GameSession(farm => farm["groupRequests"] = 1))
        {
            string shown = game.Run("show");

            Assert.Single(game.Server.Received("user__initializeFarm"));
            Assert.Single(game.Server.Received("user__refreshGamestate"));
            Assert.Empty(game.Server.Received("user__initFarm"));
            Assert.Contains(PlayerLine(game), shown);
        }
    }
}
