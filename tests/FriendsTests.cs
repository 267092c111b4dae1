using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs G1-G5 and E5: the friends list, searching players, visiting a friend's farm, friend
/// rewards, messages and buying at a friend's stall.
/// </summary>
public class FriendsTests
{
    private static JsonNode Player(GameSession game, string name)
    {
        return game.Server.Farm["players"].AsArray().First(player => (string)player["name"] == name);
    }

    /// <summary>
    /// Reads the sprite shown by the first engine object of that exact name. This lets a test tell
    /// apart states drawn only as pictures, such as the visit hearts.
    /// </summary>
    private static string Sprite(string objectName)
    {
        return Engine.Objects.First(go => go.name == objectName).GetComponent<UISprite>().spriteName;
    }

    /// <summary>Taps the moles' pins as they come up until no pin is left.</summary>
    private static void ClickAllMoles(GameSession game)
    {
        // Stops after 60 taps at most, each followed by a half-second wait, so a pin that never
        // goes away ends the loop. The test then fails on the completed-window assertion instead
        // of hanging.
        for (int i = 0; i < 60 && VisitFriendManager.PinsRemaining > 0; i++)
        {
            game.Run("click AmbientAnimalMole.Action");
            game.Run("wait 0.5");
        }
    }

    private static int Subscribers(string inputEvent)
    {
        // Reads the private static delegate field of InputManager by reflection and counts its
        // invocation list. A field with no subscriber is null and the call throws, so the helper
        // expects at least one subscriber.
        Delegate handlers = (Delegate)typeof(InputManager).GetField(inputEvent, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        return handlers.GetInvocationList().Length;
    }

    [Fact]
    public void FriendsListShowsTheVisitLogEndsAFriendshipAndBuysASlot()
    {
        using (GameSession game = new GameSession())
        {
            game.Run("click GUIActionBar.OnClickRelations");
            // The list shows the rows in order, then the add-friend and add-slot rows.
            Assert.Contains("Anna | 4 | Emil | 5 | relations_addNewFriend | relations_addSlot", game.Run("show"));

            // Emil visited the player today, the player did not visit Emil.
            game.Run("click GUIRelationsElement#2.OnClickShowInfo");
            Assert.Contains("window GUIFriendInfo | friendInfo_today | friendInfo_yesterday", game.Run("show"));
            Assert.Equal("heart0", Sprite("DateInfo0spriteYourVisit"));
            Assert.Equal("heart3", Sprite("DateInfo0spriteFriendsVisit"));

            // The first click opens the confirmation window; the second confirms in it.
            game.Run("click GUIFriendInfo.OnClickCancelFriendship");
            game.Run("click GUICancelFriendship.OnClickCancelFriendship");
            string shown = game.Run("show");
            Assert.Contains("popup | You and Emil are no longer friends.", shown);
            // Ending the friendship frees its row, so a second add-friend row takes its place
            // before the add-slot row.
            Assert.Contains("Anna | 4 | relations_addNewFriend | relations_addNewFriend | relations_addSlot", shown);
            // The userID sent is the seed's id of the friend in the second row.
            Assert.Equal(6, (int)game.Server.Received("relations__cancelFriendship").Single()["userID"]);
            Assert.Equal("none", (string)Player(game, "Emil")["relation"]);

            int coins = GameManager.Player.Coins;
            // The fourth row is the add-slot row.
            game.Run("click GUIRelationsElement#4.OnClickAddSlot");
            game.Run("click GUIAddFriendSlot.OnClickBuy");
            Assert.Contains("relations_addNewFriend | relations_addNewFriend | relations_addNewFriend | relations_addSlot", game.Run("show"));
            Assert.Equal(coins - 5, GameManager.Player.Coins);
            Assert.Equal(4, (int)game.Server.Player["maxFriends"]);
        }
    }

    [Fact]
    public void FriendSlotWithoutEnoughDiamondsIsNotBought()
    {
        // The seed is changed to zero coins, so the slot cannot be paid.
        using (GameSession game = new GameSession(farm => farm["player"]["coins"] = 0))
        {
            game.Run("click GUIActionBar.OnClickRelations");
            game.Run("click GUIRelationsElement#4.OnClickAddSlot");
            game.Run("click GUIAddFriendSlot.OnClickBuy");

            Assert.Contains("window GUINotEnoughCurrency", game.Run("show"));
            Assert.Empty(game.Server.Received("relations__buySlot"));
        }
    }

    [Fact]
    public void RequestsAreAcceptedWithdrawnAndAPlayerUnblocked()
    {
        using (GameSession game = new GameSession())
        {
            game.Run("click GUIActionBar.OnClickRelations");
            game.Run("click GUIRelations.ShowPlayersInvite");
            game.Run("click GUIRelationsElement#1.OnClickAcceptFriendship");
            Assert.Contains("window GUIFriendRequestAccepted | You and Ben are friends now.", game.Run("show"));
            Assert.Equal("friend", (string)Player(game, "Ben")["relation"]);

            game.Run("click GUIRelations.ShowPlayersOwnInvite");
            Assert.Contains("relations_headOutbox | Finn", game.Run("show"));
            game.Run("click GUIRelationsElement#1.OnClickCancelFriendRequest");
            // Withdrawing the only outgoing request returns to the friends list, which now
            // includes the accepted player.
            Assert.Contains("Anna | 4 | Ben | 2 | Emil | 5 | relations_addSlot", game.Run("show"));
            Assert.Equal("none", (string)Player(game, "Finn")["relation"]);

            game.Run("click GUIRelations.ShowIgnores");
            game.Run("click GUIRelationsElement#1.OnClickCancelIgnore");
            Assert.Contains("popup | You no longer ignore Dora.", game.Run("show"));
            Assert.Equal(5, (int)game.Server.Received("relations__unblockPlayer").Single()["userID"]);
        }
    }

    [Fact]
    public void SearchedPlayerIsAskedToBeAFriendAnotherBlocked()
    {
        using (GameSession game = new GameSession())
        {
            game.Run("click GUIActionBar.OnClickRelations");
            game.Run("click GUIRelationsElement#3.OnClickSearchFriend");
            game.Run("click GUISearchMenu.OnClickFriendSuggestions");
            Assert.Contains("window GUISearchMenu | Cleo | 6 (600)", game.Run("show"));

            // Two letters are below the search's minimum length: the popup appears and no
            // searchPlayer request is logged.
            game.Run("type GUISearchMenu.InputField cl");
            game.Run("click GUISearchMenu.SearchPlayer");
            Assert.Contains("popup_search_minimumStringLength", game.Run("show"));
            Assert.Empty(game.Server.Received("relations__searchPlayer"));

            game.Run("type GUISearchMenu.InputField cle");
            game.Run("click GUISearchMenu.SearchPlayer");
            game.Run("click GUISearchMenuItem#1.OnClick");
            game.Run("click GUIFriendRequest.OnClickSend");
            Assert.Contains("window GUIFriendRequestSent | Friend request sent to Cleo.", game.Run("show"));
            // The friend request carries the player's name as userID, not a number.
            Assert.Equal("Cleo", (string)game.Server.Received("relations__requestFriend").Single()["userID"]);
            Assert.Equal("ownInvite", (string)Player(game, "Cleo")["relation"]);

            game.Run("click GUIActionBar.OnClickRelations");
            game.Run("click GUIRelations.ShowIgnores");
            game.Run("click GUIRelationsElement#2.OnClickSearchIgnore");
            game.Run("type GUISearchMenu.InputField Finn");
            game.Run("click GUISearchMenu.SearchPlayer");
            game.Run("click GUISearchMenuItem#1.OnClick");
            Assert.Contains("popup | Ignore Finn? | Yes | btn_nein", game.Run("show"));
            game.Run("click SearchManager.ClickAddToIgnores");
            Assert.Contains("popup | You now ignore Finn.", game.Run("show"));
            Assert.Equal("blocked", (string)Player(game, "Finn")["relation"]);
        }
    }

    [Fact]
    public void VisitedFarmGivesHeartsTakesAPresentAndLeadsOnAndHome()
    {
        using (GameSession game = new GameSession())
        {
            game.Run("click GUIActionBar.OnClickRelations");
            game.Run("click GUIRelationsElement#1.OnClickVisitFriend");
            string shown = game.Run("show");
            Assert.Contains("window GUIVisitFriendHUD | 4 | Anna | 2", shown);
            // While visiting, the visit HUD replaces the action bar.
            Assert.DoesNotContain("window GUIActionBar", shown);
            Assert.Equal(2, (int)game.Server.Received("relations__visitFriend").Single()["userID"]);

            ClickAllMoles(game);
            Assert.Contains("window GUIVisitFriendCompleted | You found all of Anna's moles!", game.Run("show"));
            // The friend's farm has two pins, one clickPin request each, and they leave the heart
            // count at 5.
            Assert.Equal(2, game.Server.Received("relations__clickPin").Count);
            Assert.Equal(5, FriendRewardManager.HeartAmount);

            int money = GameManager.Player.Money;
            game.Run("click FriendFarmPresentBuilding.OnClickPresent");
            Assert.Contains("window GUIEventGiftOverview | nails | 30", game.Run("show"));
            game.Run("click GUIEventGiftOverviewElement#1.BuyPresent");
            Assert.Contains("window GUIEventGiftReward", game.Run("show"));
            // The present costs 30 money; the request names the structure by its uniqueID.
            Assert.Equal(2, (int)game.Server.Received("relations__givePresent").Single()["uniqueID"]);
            Assert.Equal(money - 30, GameManager.Player.Money);

            game.Run("click GUIVisitFriendBar.OnClickChangeFarmForward");
            // Going forward moves to the next friend in the list.
            Assert.Contains("window GUIVisitFriendHUD | 5 | Emil | 1", game.Run("show"));

            game.Run("click GUIVisitFriendBar.OnClickHome");
            Assert.Contains("window GUIActionBar", game.Run("show"));
            // Three scenes in all: the input handlers of the two ended ones are gone.
            Assert.Equal(1, Subscribers("Release"));
            Assert.Equal(1, Subscribers("Click"));
            // After the wait, a tap on the home farm opens the ring menu, so the home scene's
            // input handlers still respond.
            game.Run("wait 5");
            game.Run("tap 4");
            Assert.Contains("window GUIRingMenu", game.Run("show"));
        }
    }

    [Fact]
    public void AllVisitsFinishedForDiamondsShowTheReward()
    {
        using (GameSession game = new GameSession())
        {
            int coins = GameManager.Player.Coins;
            game.Run("click GUIActionBar.OnClickRelations");
            game.Run("click GUIRelations.OnClickFinishAllVisits");
            game.Run("click GUIFinishAllVisits.OnClickConfirm");

            Assert.Contains("window GUIFinishAllVisitsReward | 30 money | 6 experience", game.Run("show"));
            // Finishing all visits costs 3 coins and is a single clickAllPins request, not one per
            // pin.
            Assert.Equal(coins - 3, GameManager.Player.Coins);
            Assert.Single(game.Server.Received("relations__clickAllPins"));
        }
    }

    [Fact]
    public void FriendRewardCardsTurnFreeThenForDiamondsAndAreClaimed()
    {
        // Five friend points are seeded so the reward cards can be opened.
        using (GameSession game = new GameSession(farm => farm["player"]["friendpoints"] = 5))
        {
            game.Run("click GUIPlayerData.OnClickFriendReward");
            Assert.Contains("window GUIFriendRewards | 50 | 10 | 2", game.Run("show"));

            game.Run("click GUIFriendRewardCardElement#1.OnClick");
            game.Run("click GUIFriendRewardCardElement#2.OnClick");
            // The first card opens free; the second one asks for diamonds.
            Assert.Contains("popup | Turn this card for 2 diamonds? | Yes | No", game.Run("show"));
            int coins = GameManager.Player.Coins;
            game.Run("click FriendRewardManager.TurnCardForDiamonds");
            Assert.Contains("window GUIFriendRewards | 50 | 10 | 50 | 10 | 2", game.Run("show"));
            Assert.Equal(coins - 2, GameManager.Player.Coins);
            // Of the three open requests, in order, only the last carries a coins field: the one
            // paid with diamonds.
            Assert.Equal(new[] { false, false, true }, game.Server.Received("relations__open").Select(open => open["coins"] != null));

            int money = GameManager.Player.Money;
            game.Run("click GUIFriendRewards.OnClickAccept");
            Assert.DoesNotContain("window GUIFriendRewards", game.Run("show"));
            Assert.Equal(money + 50, GameManager.Player.Money);
            // Accepting pays the 50 money shown on the cards and uses up the hearts.
            Assert.Equal(0, FriendRewardManager.HeartAmount);
        }
    }

    [Fact]
    public void MessageIsReadAnsweredAndDeleted()
    {
        using (GameSession game = new GameSession())
        {
            Assert.Equal(1, MessageManager.UnreadMessages);
            game.Run("click GUIActionBar.OnClickMessages");
            Assert.Contains("window GUIMessageMenu | 1 | Anna | Hello", game.Run("show"));

            game.Run("click GUIMessageMenuElement#1.OnClick");
            Assert.Contains("window GUIPlayerMessage | Anna | Hello | Welcome to the valley!", game.Run("show"));
            Assert.Equal(0, MessageManager.UnreadMessages);
            Assert.Equal("0", (string)game.Server.Farm["messages"][0]["new"]);

            game.Run("click GUIPlayerMessage.OnClickAnswer");
            game.Run("type GUIMessageMenu.MessageInputFieldSubject Re: Hello");
            game.Run("type GUIMessageMenu.MessageInputFieldText Thanks Anna!");
            game.Run("click GUIMessageMenu.OnClickSendMessage");
            string shown = game.Run("show");
            Assert.Contains("popup | Message sent to Anna.", shown);
            Assert.Contains("Anna | Re: Hello", shown);
            JsonNode sent = game.Server.Received("messages__sendMessage").Single();
            Assert.Equal("Anna", (string)sent["receiver"]);
            Assert.Equal("Thanks Anna!", (string)sent["body"]);

            game.Run("click GUIMessageMenu.OnClickMessageInbox");
            // The toggle turns on selection mode, so the row's select button can mark the message
            // before deleting.
            game.Run("click UIToggle.OnClick");
            game.Run("click GUIMessageMenuElement#1.OnClickSelect");
            game.Run("click GUIMessageMenu.OnClickDeleteMessages");
            Assert.DoesNotContain("Hello", game.Run("show"));
            // The delete sends the ids of the selected messages as an array.
            Assert.Equal(1, (int)game.Server.Received("messages__deleteMultiple").Single()["ids"][0]);
        }
    }

    [Fact]
    public void AGermanDeviceShowsTheMessagesDateDayFirstWhateverItsRegion()
    {
        // Both cultures are saved and restored in finally, so later tests see the originals even
        // when this one fails. The region is set to en-GB and the UI language to de-DE to show
        // that the language alone decides the format.
        CultureInfo culture = CultureInfo.CurrentCulture, language = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentCulture = new CultureInfo("en-GB");
        CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
        try
        {
            using (GameSession game = new GameSession())
            {
                game.Run("click GUIActionBar.OnClickMessages");
                // The expected text is the time stamp 1700000000 turned into local time by the
                // test itself, written day first with dots.
                Assert.Contains(DateTimeOffset.FromUnixTimeSeconds(1700000000).LocalDateTime.ToString("dd.MM.yyyy HH:mm:ss"), game.Run("show"));
            }
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
            CultureInfo.CurrentUICulture = language;
        }
    }

    [Fact]
    public void TheUnreadCountIsTheInboxesAndNoneOnceItIsEmpty()
    {
        using (GameSession game = new GameSession())
        {
            game.Run("click GUIActionBar.OnClickMessages");
            game.Run("click GUIMessageMenu.OnClickMessageOutbox");
            // Switching to the outbox keeps the count at 1, so the count follows the inbox alone.
            Assert.Equal(1, MessageManager.UnreadMessages);

            game.Run("click GUIMessageMenu.OnClickMessageInbox");
            game.Run("click UIToggle.OnClick");
            game.Run("click GUIMessageMenuElement#1.OnClickSelect");
            game.Run("click GUIMessageMenu.OnClickDeleteMessages");
            // With the only inbox message deleted, the unread count drops to 0.
            Assert.Equal(0, MessageManager.UnreadMessages);
        }
    }

    [Fact]
    public void HighscoreRowStartsAMessageToItsPlayer()
    {
        using (GameSession game = new GameSession())
        {
            GameManager.OpenProfileMenu();
            game.Run("click GUIProfileMenu.OnClickHighscore");
            // The command numbers elements from 1 among the active highscore rows, hence the index
            // plus one.
            int row = Engine.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<GUIHighscoreElement>()).ToList().FindIndex(element => element.PlayerName == "Cleo");
            game.Run("click GUIHighscoreElement#" + (row + 1) + ".OnClickSendMessage");

            Assert.Contains("window GUIMessageMenu | 1 | Cleo", game.Run("show"));
            Assert.Equal("Cleo", MessageManager.ActualPlayer);
        }
    }

    [Fact]
    public void OfferAtAFriendsStallIsBought()
    {
        using (GameSession game = new GameSession())
        {
            game.Run("click GUIActionBar.OnClickRelations");
            game.Run("click GUIRelationsElement#1.OnClickVisitFriend");
            game.Run("click BuildingMarketplace.Action");
            Assert.Contains("window GUIMarketplaceFriendFarmOverview | 3 | 12 | Anna | 4 | Cheap corn!", game.Run("show"));

            int money = GameManager.Player.Money;
            game.Run("click GUIMarketplaceFriendFarmSlotElement#1.OnClickBuy");
            Assert.Contains("popup | Buy 3 for 12 money? | Yes | No", game.Run("show"));
            game.Run("click GUIMarketplaceFriendFarmSlotElement#1.OnConfirm");

            Assert.Equal(money - 12, GameManager.Player.Money);
            Assert.Equal(3, (int)game.Server.Received("relations__buyMarketOffer").Single()["amount"]);
            Assert.Null(Player(game, "Anna")["farm"]["structures"][1]["slots"][0]["inventory"]);
        }
    }

    [Fact]
    public void TheMoneyCounterHiddenWhileCountingShowsTheNewMoneyWhenShownAgain()
    {
        using (GameSession game = new GameSession())
        {
            game.Run("click GUIActionBar.OnClickRelations");
            game.Run("click GUIRelationsElement#1.OnClickVisitFriend");
            game.Run("click BuildingMarketplace.Action");
            // Confirms the purchase directly, closes the stall, then reopens it while the money
            // counter is still counting.
            game.Run("click GUIMarketplaceFriendFarmSlotElement#1.OnConfirm");
            game.Run("click GUIMarketplaceFriendFarmOverview.Close");
            game.Run("click BuildingMarketplace.Action");
            game.Run("wait 3");

            // After the wait, the player data shows 538, the amount after the purchase.
            Assert.Contains("window GUIPlayerData | 538 | 538 / 0 | 21 |", game.Run("show"));
        }
    }

    [Fact]
    public void OfferSoldInTheMeantimeShowsTooSlowAndAFreshStall()
    {
        using (GameSession game = new GameSession())
        {
            game.Run("click GUIActionBar.OnClickRelations");
            game.Run("click GUIRelationsElement#1.OnClickVisitFriend");
            game.Run("click BuildingMarketplace.Action");
            Player(game, "Anna")["farm"]["structures"][1]["slots"][0].AsObject().Remove("inventory");

            int money = GameManager.Player.Money;
            game.Run("click GUIMarketplaceFriendFarmSlotElement#1.OnConfirm");

            Assert.Contains("popup | Somebody else bought it first.", game.Run("show"));
            // The stall's infos are fetched twice: once on opening and once more after the failed
            // purchase. The money stays the same.
            Assert.Equal(2, game.Server.Received("relations__getMarketInfos").Count);
            Assert.Equal(money, GameManager.Player.Money);
        }
    }
}
