/*
 * Checks the camera, the fish, the tutorial, news, cross-promotion, quitting, the developer start
 * screen and the audio settings on a default session. Some tests restart the session to check what
 * lasts across starts: news seen, volumes, the developer start scene. Links the game opens are
 * read from the console output, which the Console helper captures for a single command. The
 * tutorial test sets an environment variable only while the session is built, so the server sees a
 * new player.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs A2-A7 and H10: looking around, the tutorial, news, cross-promotion, quitting, the developer start screen,
/// and the audio settings and info.
/// </summary>
public class StartTests
{
    /// <summary>What the game wrote to the console (the addresses it opened) while the command ran.</summary>
    private static string Console(GameSession game, string command)
    {
        // The console writer is swapped only for this command and restored in finally even if Run
        // throws, so later output is not captured and the next caller gets the old writer back.
        TextWriter before = System.Console.Out;
        StringWriter console = new StringWriter();
        System.Console.SetOut(console);
        try
        {
            game.Run(command);
        }
        finally
        {
            System.Console.SetOut(before);
        }
        return console.ToString();
    }

    [Fact]
    public void TheCameraMovesZoomsAndTurnsWithinItsBounds()
    {
        using (GameSession game = new GameSession())
        {
            // The request count taken first shows that moving the camera sends nothing to the
            // server.
            int requests = game.Server.Log.Count;
            Assert.Contains("camera over 0.9, 0.9 at height 7, turned 45", game.Run("show"));

            // Turning 90 from the starting 45 gives 135; the pinch and swipe go far past the
            // limits, so the camera stops at 50, -10 and height 20, with one decimal allowed on
            // the height.
            game.Run("turn 90");
            game.Run("pinch -2000");
            game.Run("swipe 0 -3000");

            Assert.Matches(@"camera over 50, -10 at height 20(\.\d)?, turned 135", game.Run("show"));
            Assert.Equal(requests, game.Server.Log.Count);
        }
    }

    [Fact]
    public void TheFishSwimWithinTheirPond()
    {
        using (GameSession game = new GameSession())
        {
            // The pond is X -10..35, Z -17..-5; a fish that turns back at its edge swims on a little while it turns.
            for (int second = 0; second < 180; second++)
            {
                game.Run("wait 1");
                // Every fish is checked each second for three minutes, with half a unit of slack
                // on each edge of the pond.
                foreach (Vector3 fish in Engine.Objects.Where(o => o.name.StartsWith("AnimalFish")).Select(o => o.transform.position))
                    Assert.True(fish.x >= -10.5f && fish.x <= 35.5f && fish.z >= -17.5f && fish.z <= -4.5f, fish.ToString());
            }
        }
    }

    [Fact]
    public void ANewPlayerIsLedThroughTheTutorialStepByStep()
    {
        const string Continue = "click GUITutorialScreen.ClickContinue", Drop = "click GUIRingMenuRecipe#1.OnDragDropRelease spriteDropArea";
        // The README's setting: the server stand-in seeds a new player.
        GameSession game;
        // The variable is set only around the construction and cleared in finally, so later
        // sessions start as an existing player.
        Environment.SetEnvironmentVariable("NEW_PLAYER", "1");
        try
        {
            game = new GameSession();
        }
        finally
        {
            Environment.SetEnvironmentVariable("NEW_PLAYER", null);
        }
        using (game)
        {
            string shown = game.Run("show");
            Assert.Contains("window GUITutorialScreen | tutorial_welcome_header_top | tutorial_welcome_header | tutorial_welcome", shown);
            Assert.DoesNotContain("GUINews", shown);

            // Continue steps through texts, the waits let the next step appear, and the taps and
            // the drop follow the targets each step points at.
            foreach (string command in new[] { Continue, "wait 1", "tap field", Drop, Continue, Continue, Continue, Continue, "wait 1", "tap field" })
                game.Run(command);
            // Only the building the step points at answers.
            Assert.Contains("window GUITutorialInfo | tutorial_bakery", game.Run("show"));
            foreach (string command in new[] { "tap bakery", Drop, Continue, Continue, "wait 1" })
                game.Run(command);
            Assert.Contains("window GUITutorialInfo | tutorial_upgrade", game.Run("show"));
            // Tapping the bakery for the upgrade step ends the tutorial.
            game.Run("tap bakery");

            Assert.DoesNotContain("GUITutorial", game.Run("show"));
            // Ten steps reached the server and the player's tutorial value is back to 0.
            Assert.Equal(10, game.Server.Received("user__incTutorial").Count);
            Assert.Equal(0, (int)game.Server.Player["tutorial"]);
            // Taps reach the field again.
            game.Run("click GUIRingMenu.OnClickClose");
            game.Run("tap field");
            Assert.Contains("window GUIRingMenu | 8 |", game.Run("show"));
        }
    }

    [Fact]
    public void NewsShowOnceADayAcrossStarts()
    {
        using (GameSession game = new GameSession())
        {
            // The first start shows the news and asks for news id 1.
            Assert.Contains("window GUINews | Welcome | Harvest week: double XP.", game.Run("show"));
            Assert.Equal(1, (int)game.Server.Received("user__getNews").Single()["id"]);

            // After the restart the news are requested again but not shown a second time that day.
            game.Restart();

            Assert.DoesNotContain("GUINews", game.Run("show"));
            Assert.Equal(2, game.Server.Received("user__getNews").Count);
        }
    }

    [Fact]
    public void ServingACustomerShowsTheCrossPromotionWhoseAdOpensItsLink()
    {
        using (GameSession game = new GameSession())
        {
            game.Run("tap tradingpost");
            game.Run("click GUICustomerElement#1.OnClickActiveSlot");
            game.Run("click GUICustomer.OnClickDeliver");

            Assert.Contains("window GUICrossPromotion", game.Run("show"));
            // The ad's link shows as the console line written when it opens.
            Assert.Contains("[OpenURL] http://127.0.0.1/other-game", Console(game, "click GUICrossPromotion.OnClickAd"));
            game.Run("click GUICrossPromotion.Close");
            Assert.DoesNotContain("GUICrossPromotion", game.Run("show"));
        }
    }

    [Fact]
    public void EscapeAsksBeforeQuittingAndNoKeepsPlaying()
    {
        using (GameSession game = new GameSession())
        {
            game.Run("key Escape");
            Assert.Contains("popup | popup_closeApp | Yes | No", game.Run("show"));
            // Button2 is No: the popup closes and no quit is asked for.
            game.Run("click Button2.OnClick");
            Assert.DoesNotContain("popup_closeApp", game.Run("show"));
            Assert.False(Engine.QuitRequested);

            game.Run("key Escape");
            // Button1 is Yes, which asks the engine to quit.
            game.Run("click Button1.OnClick");

            Assert.True(Engine.QuitRequested);
        }
    }

    [Fact]
    public void TheDeveloperStartScreenLogsInWithTheChosenSsid()
    {
        using (GameSession game = new GameSession())
        {
            // Restarting into the developer scene shows server, versions and the known ssid;
            // picking the live server adds a warning.
            game.Restart("DeveloperStart");
            Assert.Contains("| DevServer | Client: 1.3.3 Server: 0.39.0 | [ssid-1]", game.Run("show"));
            game.Run("type GUIDeveloperStart.popupListServer LiveServer");
            Assert.Contains("| LiveServer | Live Server may not be supported in this client version.", game.Run("show"));

            game.Run("type GUIDeveloperStart.inputSSID ssid-7");
            game.Run("click GUIDeveloperStart.OnStart");

            Assert.Contains("window GUIPlayerData", game.Run("show"));
            // The typed ssid is sent as the device ID of the last login.
            Assert.Equal("ssid-7", (string)game.Server.Received("user__login").Last()["deviceID"]);
        }
    }

    [Fact]
    public void VolumesAreKeptAcrossStartsAndTheInfoLinksOpen()
    {
        using (GameSession game = new GameSession())
        {
            game.Run("tap farmhouse");
            game.Run("click GUIProfileStats.OnClickAudioSettings");
            Assert.Contains("window GUIAudioSettings | 100% | 100%", game.Run("show"));
            // Music at 0.4 and sound at 0 come back after the restart as 40% and 0%.
            game.Run("type GUIAudioSettings.sliderMusic 0.4");
            game.Run("type GUIAudioSettings.sliderSound 0");

            game.Restart();
            game.Run("tap farmhouse");
            game.Run("click GUIProfileStats.OnClickAudioSettings");
            Assert.Contains("window GUIAudioSettings | 40% | 0%", game.Run("show"));

            game.Run("click ButtonInfo.OnClick");
            Assert.Contains("window GUIInfo", game.Run("show"));
            // Both links are read from the console; the support link is requested from the server
            // once.
            string opened = Console(game, "click GUIInfo.OnClickDataPrivacy") + Console(game, "click GUIInfo.OnClickSupport");
            Assert.Contains("[OpenURL] https://publisher.example/mprivacy", opened);
            Assert.Contains("[OpenURL] mailto:support@localhost", opened);
            Assert.Single(game.Server.Received("user__getSupportLink"));
        }
    }

    [Fact]
    public void SoundSwitchedOnAfterAStartWithItOffSetsTheStablesVolume()
    {
        using (GameSession game = new GameSession())
        {
            game.Run("tap farmhouse");
            game.Run("click GUIProfileStats.OnClickAudioSettings");
            // Sound stays at 0 through a restart; raising it to 0.5 afterwards must still set the
            // volume of the single ambient source.
            game.Run("type GUIAudioSettings.sliderSound 0");

            game.Restart();
            game.Run("tap farmhouse");
            game.Run("click GUIProfileStats.OnClickAudioSettings");
            game.Run("type GUIAudioSettings.sliderSound 0.5");
            Assert.Equal(0.5f, AudioManager.AmbientAudioSources.Single().volume);
        }
    }
}
