/*
 * Scenario tests that drive the game through GameSession's text commands (tap, click, type, wait,
 * show) and check both the shown UI and what the fake server received or stored. Farm() starts a
 * session on the player's farm and can edit the farm JSON first, while new GameSession() starts at
 * the plain start where the daily login bonus opens. Expected numbers follow from the session's
 * fixed farm data: on the farm the player holds 500 money and 20 coins, spent as diamonds, and the
 * traces below build on that.
 */
using System;
using System.Linq;
using FarmArray = System.Text.Json.Nodes.JsonArray;
using FarmObject = System.Text.Json.Nodes.JsonObject;
using UnityEngine;
using Xunit;
using static GameSession;

/// <summary>
/// Jobs H1-H9: profile, achievements, highscore, password, account, daily login bonus, coin
/// convert, buying diamonds, level-up and rating.
/// </summary>
public class PlayerTests
{
    [Fact]
    public void TheMainBuildingOpensTheProfileWhereNameAvatarAndBlocksChange()
    {
        using (GameSession game = Farm())
        {
            game.Run("tap farmhouse");
            // The stats shown come from one user__getProfileStats call, which the next line
            // checks.
            Assert.Contains("window GUIProfileStats | Farmer | 1 | 11 | 0 | 7 | 0 | 2 | 4 | 2 | 2 | [Farmer]", game.Run("show"));
            Assert.Single(game.Server.Received("user__getProfileStats"));

            // another player's name is refused: the old name stays
            game.Run("type GUIProfileStats.labelPlayerName Anna");
            game.Run("click GUIProfileStats.SubmitPlayerName");
            Assert.Contains("popup | profile_redundantName", game.Run("show"));
            // The refused name leaves the local player unchanged.
            Assert.Equal("Farmer", GameManager.Player.Name);

            game.Run("type GUIProfileStats.labelPlayerName Hans");
            game.Run("click GUIProfileStats.SubmitPlayerName");
            Assert.Contains("player Hans", game.Run("show"));
            // The accepted name is checked both in the shown player line and in the server's
            // stored player.
            Assert.Equal("Hans", (string)game.Server.Player["name"]);

            game.Run("click GUIProfileStats.OnClickChangeAvatar");
            // Opening the chooser and stepping forward once leaves avatar 2, both locally and on
            // the server.
            game.Run("click GUIProfileStats.OnClickChangeAvatarForward");
            Assert.Equal(2, GameManager.Player.Avatar);
            Assert.Equal(2, (int)game.Server.Player["avatar"]);

            // friend invites allowed -> off: the server blocks them
            game.Run("click UIToggle#1.OnClick");
            // Status 1 in relations__friendlistBlock goes with BlockFriendRequests turning true.
            Assert.Equal(1, (int)game.Server.Received("relations__friendlistBlock").Single()["status"]);
            Assert.True(StatsManager.PlayerSettings.BlockFriendRequests);
            // The second toggle sets the server's msg_block to 1.
            game.Run("click UIToggle#2.OnClick");
            Assert.Equal(1, (int)game.Server.Player["msg_block"]);
        }
    }

    [Fact]
    public void TheAchievementsTabListsThemAndANewlyReachedOnePopsUp()
    {
        // Points start at 149, so one more XP point makes the 150 that the show line below reports
        // at level 4.
        using (GameSession game = Farm(farm => farm["player"]["points"] = 149))
        {
            game.Run("tap farmhouse");
            game.Run("click GUIProfileMenu.OnClickAchievements");
            string shown = game.Run("show");
            // Each row shows the achievement's progress, here 3 of 10, both in its head and in its
            // own column.
            Assert.Contains("Achievement_head_harvester Achievement_suffix_1 | 3/10 Achievement_desc_harvester | 3 / 10 | 20", shown);
            Assert.Contains("Achievement_head_climber Achievement_suffix_1 | 3/4", shown);
            game.Run("click GUIProfileMenu.OnClickClose");

            // a wheat thrown away for 1 XP reaches level 4, and with it the climber achievement (2 diamonds)
            game.Run("tap silo");
            game.Run("click GUIStorageMenuItem#1.OnClickTrash");
            game.Run("click GUIItemConvert.OnClickDonate");
            shown = game.Run("show");
            Assert.Contains("window GUIAchievementPopup | Achievement_head_climber Achievement_suffix_1", shown);
            // XP 150 is 149 plus the 1 point for the trashed wheat, and the coins include the
            // climber's 2 diamonds.
            Assert.Contains("level 4, XP 150, money 550, coins 23", shown);
            // The server's second achievement entry has no amount left, which is how a finished
            // achievement is marked in the filter test below.
            Assert.Null(game.Server.Farm["achievements"][1]["amount"]);
        }
    }

    [Fact]
    public void TheAchievementFiltersListTheFinishedOrTheNextOnes()
    {
        // Removing amount from the first achievement makes it count as finished. The finished
        // filter then lists harvester only, and the next filter lists climber only.
        using (GameSession game = Farm(farm => ((FarmObject)farm["achievements"][0]).Remove("amount")))
        {
            game.Run("tap farmhouse");
            game.Run("click GUIProfileMenu.OnClickAchievements");
            game.Run("click toggleDisplayFinishedAchievements.OnClick");
            string shown = game.Run("show");
            Assert.Contains("Achievement_head_harvester", shown);
            Assert.DoesNotContain("Achievement_head_climber", shown);

            game.Run("click toggleDisplayNextAchievements.OnClick");
            shown = game.Run("show");
            Assert.Contains("Achievement_head_climber", shown);
            Assert.DoesNotContain("Achievement_head_harvester", shown);
        }
    }

    [Fact]
    public void TheHighscoreSortsFindsAPlayerByNameAndJumpsToTheOwnRank()
    {
        using (GameSession game = Farm())
        {
            game.Run("tap farmhouse");
            game.Run("click GUIProfileMenu.OnClickHighscore");
            // The default sort shows Cleo in first place.
            Assert.Contains("window GUIProfileHighscore | 1 | Cleo | 6 (600) | 41 | 30 | 2 | Emil", game.Run("show"));

            // sorted by customers (quests): Ben's 3 pass the player's 0
            game.Run("click UIToggle#3.OnClick");
            Assert.Contains("5 | Ben | 2 (40) | 4 | 3 | 6 | Farmer | 3 (70) | 7 | 0", game.Run("show"));
            // The sort change asks the server again with type quests.
            Assert.Equal("quests", (string)game.Server.Received("highscore__getHighscore").Last()["type"]);

            // an empty name is not searched
            game.Run("click GUIProfileHighscore.OnClickSearch");
            game.Run("click GUISearchMenu.SearchPlayer");
            Assert.Contains("window GUISearchMenu | popup_search_minimumStringLength", game.Run("show"));
            // An empty name sends no search, and the window shows the minimum-length text instead.
            Assert.Empty(game.Server.Received("relations__searchPlayer"));

            // A partial name finds the player. Clicking the result asks highscore__findPlayer with
            // the full name Anna and shows her row.
            game.Run("type GUISearchMenu.InputField Ann");
            game.Run("click GUISearchMenu.SearchPlayer");
            game.Run("click GUISearchMenuItem.OnClick");
            Assert.Contains("| 0 | Anna | 1 | [1]", game.Run("show"));
            Assert.Equal("Anna", (string)game.Server.Received("highscore__findPlayer").Single()["name"]);

            // Jump looks up the own name with the same request and shows the own row.
            game.Run("click GUIProfileHighscore.OnClickJump");
            Assert.Contains("| 0 | Farmer | 1 | [1]", game.Run("show"));
            Assert.Equal("Farmer", (string)game.Server.Received("highscore__findPlayer").Last()["name"]);
        }
    }

    [Fact]
    public void ANewPasswordIsSavedForTheNameLoginAndTooShortOneIsRefused()
    {
        // beforeStart stores a name and password in PlayerPrefs before the game starts, so the
        // session logs in by name.
        using (GameSession game = new GameSession(beforeStart: () =>
        {
            PlayerPrefs.SetString("username", "Farmer");
            PlayerPrefs.SetString("userpassword", "secret");
        }))
        {
            game.Run("tap farmhouse");
            game.Run("click GUIProfileStats.OnClickChangePassword");
            game.Run("type GUIChangePassword.inputPassword abc");
            game.Run("click GUIChangePassword.OnClickSave");
            // abc has 3 characters, so it is refused before any request is sent.
            Assert.Contains("popup | The password needs more than 5 characters.", game.Run("show"));
            Assert.Empty(game.Server.Received("user__registerAccount"));

            game.Run("type GUIChangePassword.inputPassword harvest7");
            game.Run("click GUIChangePassword.OnClickSave");
            // harvest7 is sent with user__registerAccount and saved in PlayerPrefs, where the next
            // login reads it.
            Assert.Contains("popup | Your new password is harvest7.", game.Run("show"));
            Assert.Equal("harvest7", (string)game.Server.Received("user__registerAccount").Single()["password"]);
            Assert.Equal("harvest7", PlayerPrefs.GetString("userpassword"));

            // the next start logs in with the new password
            game.Restart();
            Assert.Equal("harvest7", (string)game.Server.Received("user__login").Last()["password"]);
            Assert.Contains("window GUIPlayerData", game.Run("show"));
        }
    }

    [Fact]
    public void ChangingTheAccountReloadsWithTheNameLoginAndTheDeviceAccountGoesBack()
    {
        using (GameSession game = Farm())
        {
            game.Run("tap farmhouse");
            game.Run("click GUIProfileStats.OnClickChangeAccount");
            game.Run("type GUIChangeAccount.inputName Farmer");
            game.Run("type GUIChangeAccount.inputPassword secret");
            game.Run("click GUIChangeAccount.OnClickLogin");
            // The wait gives the reload time to finish before the player data window is checked.
            game.Run("wait 3");
            Assert.Contains("window GUIPlayerData", game.Run("show"));
            Assert.Equal("secret", (string)game.Server.Received("user__login").Last()["password"]);

            game.Run("tap farmhouse");
            game.Run("click GUIProfileStats.OnClickChangeAccount");
            // Going back to the device account logs in with the device id and removes the saved
            // name.
            game.Run("click GUIChangeAccount.OnClickDeviceAccount");
            Assert.Contains("window GUIPlayerData", game.Run("show"));
            Assert.Equal("ssid-1", (string)game.Server.Received("user__login").Last()["deviceID"]);
            Assert.False(PlayerPrefs.HasKey("username"));
        }
    }

    [Fact]
    public void ChangeAccountWithoutAPasswordShowsAPopupAndKeepsTheAccount()
    {
        using (GameSession game = Farm())
        {
            game.Run("tap farmhouse");
            game.Run("click GUIProfileStats.OnClickChangeAccount");
            game.Run("type GUIChangeAccount.inputName Farmer");
            // Only the name is typed, and the password is left empty.
            game.Run("click GUIChangeAccount.OnClickLogin");

            Assert.Contains("popup | popup_changeAccount_empty", game.Run("show"));
            // The one login is the session's own start, so no second login was sent.
            Assert.Single(game.Server.Received("user__login"));
            Assert.False(PlayerPrefs.HasKey("username"));
        }
    }

    [Fact]
    public void TheDailyLoginBonusSlotMachineStopsOnThePrizeAndPaysIt()
    {
        using (GameSession game = new GameSession())
        {
            // A new session opens the daily bonus window at start.
            Assert.Contains("window GUIDailyLoginBonus | 3 | 3", game.Run("show"));
            game.Run("click GUIDailyLoginBonus.ShowSlotScreen");
            // The slot screen offers the factors 1.0, 1.5 and 2.0.
            Assert.Contains("| 1.0 | 1.5 | 2.0", game.Run("show"));
            game.Run("click GUIDailyLoginBonus.StopSlotMachine");
            // The wait lets the slot machine come to rest on its prize.
            game.Run("wait 3");
            string shown = game.Run("show");
            // 50 money at the factor 1.5
            Assert.Contains("A diamond in 3 days. | x 50", shown);
            Assert.Equal(GameManager.Player.Money, (int)game.Server.Player["money"]);
            // The gain over 550 is 75, and the local money matches the server's.
            Assert.Equal(75, GameManager.Player.Money - 550);

            game.Run("click GUIDailyLoginBonus.Close");
            Assert.DoesNotContain("GUIDailyLoginBonus", game.Run("show"));
            // Closing the window sends no second claim.
            Assert.Single(game.Server.Received("user__claimDailyLoginBonus"));
        }
    }

    [Fact]
    public void DiamondsConvertToMoneyAtTheRateAndTooManyOpenNotEnoughCurrency()
    {
        using (GameSession game = Farm())
        {
            game.Run("click GUIPlayerData.OnClickCoinConvert");
            game.Run("type GUICoinConvertMenu.inputPremium 3");
            Assert.Contains("window GUICoinConvertMenu | 3 | 300 | [3]", game.Run("show"));
            game.Run("click GUICoinConvertMenu.OnClickConvert");
            // 3 diamonds at 100 money each: 500 + 300 = 800 money and 20 - 3 = 17 coins.
            Assert.Contains("money 800, coins 17", game.Run("show"));
            Assert.Equal(3, (int)game.Server.Received("user__exchangeCoins").Single()["amount"]);

            // 50 diamonds exceed the 17 left, so the not-enough-currency window opens and no
            // second exchange is sent.
            game.Run("type GUICoinConvertMenu.inputPremium 50");
            game.Run("click GUICoinConvertMenu.OnClickConvert");
            Assert.Contains("window GUINotEnoughCurrency", game.Run("show"));
            Assert.Single(game.Server.Received("user__exchangeCoins"));
        }
    }

    [Fact]
    public void TheCoinConverterShowsTheServersRateOfNow()
    {
        using (GameSession game = Farm())
        {
            // The rate is changed on the server after the farm has loaded, and the window shows 3
            // × 150 = 450, so it reads the rate of now.
            game.Server.Config["moneyPerCoin"] = 150;
            game.Run("click GUIPlayerData.OnClickCoinConvert");
            game.Run("type GUICoinConvertMenu.inputPremium 3");
            Assert.Contains("window GUICoinConvertMenu | 3 | 450 | [3]", game.Run("show"));
        }
    }

    [Fact]
    public void BuyingDiamondsFailsUnpaidAndTheRefusedReceiptShowsTheFailure()
    {
        using (GameSession game = Farm())
        {
            game.Run("click GUIPlayerData.OnClickPayment");
            // The second pack gives 144 diamonds for its 120, which is the +20% shown.
            Assert.Contains("window GUIPayment | 50 Diamonds | 50 diamonds | 4.99 € | 120 Diamonds | 144 diamonds | 9.99 € | +20%", game.Run("show"));

            game.Run("click GUIPaymentItem#1.OnClickPurchase");
            // In-app purchases are off here, so the first purchase only shows the disabled popup.
            Assert.Contains("popup | payment_errorIAPDisabled", game.Run("show"));

            // the store completes one purchase for this test: the payment server refuses its receipt
            Unibiller.CompletePurchaseForTest("diamonds_2");
            game.Run("wait 1");
            string shown = game.Run("show");
            Assert.Contains("popup | payment_errorIAPFailed", shown);
            // The refused receipt adds no diamonds: coins stay at 20, no afterPayment is sent and
            // no receipt is kept.
            Assert.Contains("coins 20", shown);
            Assert.Empty(game.Server.Received("user__afterPayment"));
            Assert.Equal("", PlayerPrefs.GetString("savedShopReceipt"));
        }
    }

    [Fact]
    public void LevelTenAsksForARatingAndTheNextLevelUpPromotesDiamonds()
    {
        using (GameSession game = Farm(farm =>
        {
            // Level 9 with 2299 points means one trashed wheat makes 2300 and level 10. The shop
            // entry set to level 10 is the one item the level-up then lists.
            farm["player"]["level"] = 9;
            farm["player"]["points"] = 2299;
            farm["shop"][4]["level"] = 10;
        }))
        {
            game.Run("tap silo");
            game.Run("click GUIStorageMenuItem#1.OnClickTrash");
            game.Run("click GUIItemConvert.OnClickDonate");
            // The wait lets the level-up window open before it is checked.
            game.Run("wait 4");
            Assert.Contains("window GUILevelupMenu | 50 | 1 | You reached level 10!", game.Run("show"));
            Assert.Equal("mill", LevelupManager.LevelupInfos.Single().Name);

            game.Run("click GUILevelupMenu.Close");
            Assert.Contains("window GUIRating", game.Run("show"));
            // The first toggle on the rating window turns the prompt off, which ShowRatingWindow
            // reflects.
            game.Run("click UIToggle#1.OnClick");
            game.Run("click GUIRating.OnClickClose");
            Assert.False(RatingManager.ShowRatingWindow);

            // The server's points are set to 2999, so the next trashed wheat brings another
            // level-up, after which the buy-diamonds info window follows.
            game.Server.Player["points"] = 2999;
            game.Run("click GUIStorageMenuItem#1.OnClickTrash");
            game.Run("click GUIItemConvert.OnClickDonate");
            game.Run("click GUILevelupMenu.Close");
            Assert.Contains("window GUIBuyDiamondsInfo", game.Run("show"));
            game.Run("click GUIBuyDiamondsInfo.OnClickBuy");
            Assert.Contains("window GUIPayment", game.Run("show"));
        }
    }
}
