/*
 * Tests that run a GameSession with its fake server to check NetworkManager's request queue. They
 * cover how duplicate requests are dropped, what a backend error does to a request and to the
 * error report, and what a stopped server leads to. Parameter builds the ssid and lang table that
 * each request carries.
 */
using System.Linq;
using Xunit;

/// <summary>
/// The rules of NetworkManager's queue that every job rests on: duplicate checks, a backend error, a lost connection.
/// </summary>
public class NetworkTests
{
    private static JsonParser.JsonTable Parameter(string lang)
    {
        JsonParser.JsonTable parameter = new JsonParser.JsonTable();
        parameter.Add("ssid", GameManager.TestuserID);
        parameter.Add("lang", lang);
        return parameter;
    }

    [Fact]
    public void SimilarDropsAnyQueuedTwinWhilePreciseDropsOnlyTheSameParameters()
    {
        using (GameSession game = new GameSession())
        {
            int answers = 0;
            // With the default check, the second translation request is a twin of the first even
            // though its language differs, so only one of the two reaches the server.
            NetworkManager.AddRequest("user__getTranslation", Parameter("English"), answer => answers++);
            NetworkManager.AddRequest("user__getTranslation", Parameter("German"), answer => answers++);
            // Precise drops the identical second English profile request but keeps the German one,
            // so two profile calls go out, and answers ends at 1 + 2 = 3.
            NetworkManager.AddRequest("user__getProfile", Parameter("English"), answer => answers++, NetworkManager.RequestCancelCheckTypes.Precise);
            NetworkManager.AddRequest("user__getProfile", Parameter("English"), answer => answers++, NetworkManager.RequestCancelCheckTypes.Precise);
            NetworkManager.AddRequest("user__getProfile", Parameter("German"), answer => answers++, NetworkManager.RequestCancelCheckTypes.Precise);
            // The counts are taken before the frame runs because the session start may already
            // have sent these functions.
            int translations = game.Server.Received("user__getTranslation").Count;
            int profiles = game.Server.Received("user__getProfile").Count;

            game.Run("wait 1");

            Assert.Equal(translations + 1, game.Server.Received("user__getTranslation").Count);
            Assert.Equal(profiles + 2, game.Server.Received("user__getProfile").Count);
            Assert.Equal(3, answers);
        }
    }

    [Fact]
    public void ABackendErrorDropsTheRequestWithoutItsCallbackAndIsReportedAfterTheReload()
    {
        using (GameSession game = new GameSession())
        {
            bool called = false;
            NetworkManager.AddRequest("user__noSuchRequest", Parameter("English"), answer => called = true);

            game.Run("wait 1");

            // The request reaches the server exactly once and is not sent again, and its callback
            // never runs.
            Assert.Single(game.Server.Received("user__noSuchRequest"));
            Assert.False(called);
            // the logged error sends the player back to the own farm, which reports it
            Assert.Contains("user__noSuchRequest", (string)game.Server.Received("user__logError")[0]["error"]);
        }
    }

    [Fact]
    public void OfTwoErrorsInOneFrameTheFirstIsReportedAfterTheReload()
    {
        using (GameSession game = GameSession.Farm())
        {
            // Both errors are logged before any frame runs, so they fall in the same frame.
            UnityEngine.Debug.LogError("first error");
            UnityEngine.Debug.LogError("second error");

            game.Run("wait 1");

            // Single: only the first error is reported, and the second is not sent.
            Assert.StartsWith("first error", (string)game.Server.Received("user__logError").Single()["error"]);
        }
    }

    [Fact]
    public void ALostConnectionIsRetriedThenShowsTheConnectionError()
    {
        using (GameSession game = new GameSession())
        {
            bool called = false;
            // The server is stopped before the request is queued. After the retries in one second
            // of play the callback has not run and the error window is open.
            game.Server.Stop();
            NetworkManager.AddRequest("user__getProfile", Parameter("English"), answer => called = true);

            game.Run("wait 1");

            Assert.False(called);
            Assert.Contains("window GUIError", game.Run("show"));
        }
    }
}
