/*
 * xUnit tests that drive a scripted game session through the trading post's customers, its trucks,
 * the ship's wholesale customer and the marketplace stall. Each test builds a fresh session with
 * Farm, sometimes changing the farm JSON first, and the using block disposes it at the end.
 * Commands are issued as text ("tap", "click", "wait", "type"). Each test then checks two things:
 * the pipe-separated window text that "show" returns, and the requests the fake server recorded
 * under each call name.
 */
using System;
using System.Linq;
using FarmArray = System.Text.Json.Nodes.JsonArray;
using FarmObject = System.Text.Json.Nodes.JsonObject;
using Xunit;
using static GameSession;

/// <summary>
/// Jobs E1-E4: the trading post's customers, the trucks, the wholesale customer (ship) and the own
/// marketplace stall.
/// </summary>
public class TradeTests
{
    /// <summary>
    /// Serving a customer sends a truck off; its money reaches the player only when the returned
    /// truck is tapped.
    /// </summary>
    [Fact]
    public void ServedCustomerSendsTheTruckAwayAndItsMoneyIsCollectedOnItsReturn()
    {
        using (GameSession game = Farm())
        {
            game.Run("tap tradingpost");
            game.Run("click GUICustomerElement#1.OnClickActiveSlot");
            game.Run("click GUICustomer.OnClickDeliver");
            game.Run("tap tradingpost");
            // The `5\d` patterns let a few real seconds pass between the click and the show, so
            // the timers read 00:04:5x and 01:5x rather than exact values.
            Assert.Matches(@"window GUICustomer \| 1 \| trading_nextCustomer  00:04:5\d \| 2/3 \| 60 \| 5 \| 5 \| 01:5\d", game.Run("show"));
            // Single fails if the serve request was sent more than once, so this also checks that
            // delivery posts exactly one request.
            Assert.Equal(1, (int)game.Server.Received("customers__serveCustomer").Single()["questID"]);

            game.Run("click GUICustomer.OnClickClose");
            // Waiting 120 seconds outlasts the truck's remaining trip of under two minutes, so the
            // tap that follows collects its money.
            game.Run("wait 120");
            game.Run("tap Truck1");

            Assert.Single(game.Server.Received("customers__getTruckMoney"));
            Assert.Contains("money 530", game.Run("show"));

            // the bought slots take the waiting customers, the served one last; its wait is skipped for its price
            game.Run("tap tradingpost");
            // Two empty slots are bought in turn; the second one's customer is still on its wait,
            // so OnClickInactiveSlot opens the skip dialog.
            game.Run("click GUICustomerElement#3.OnClickEmptySlot");
            game.Run("click GUIAddQuestSlot.OnClickBuy");
            game.Run("click GUICustomerElement#4.OnClickEmptySlot");
            game.Run("click GUIAddQuestSlot.OnClickBuy");
            game.Run("click GUICustomerElement#4.OnClickInactiveSlot");
            Assert.Contains("window GUISkipCustomerCooldown | 1", game.Run("show"));
            game.Run("click GUISkipCustomerCooldown.OnClickAddQuestSlot");
            // After the skip, 2/2 and 30 belong to the served customer's reordered entry, and its
            // next-customer timer is running again.
            Assert.Matches(@"\| 2 \| trading_nextCustomer  00:04:5\d \| 2/2 \| 30 \|", game.Run("show"));
            Assert.Contains("coins 9", game.Run("show"));
        }
    }

    /// <summary>
    /// One bought slot's customer is skipped in, then the customer in slot 2 is dismissed and the
    /// dismissal is confirmed.
    /// </summary>
    [Fact]
    public void BoughtSlotTakesAWaitingCustomerWhoseWaitIsSkippedAndADismissedCustomerLeaves()
    {
        using (GameSession game = Farm())
        {
            game.Run("tap tradingpost");
            game.Run("click GUICustomerElement#3.OnClickEmptySlot");
            game.Run("click GUIAddQuestSlot.OnClickBuy");
            // Before the skip, the new slot's customer shows the full 00:05:00 wait, because no
            // time has passed yet.
            Assert.Contains("| 1 | trading_nextCustomer  00:05:00 |", game.Run("show"));
            game.Run("click GUICustomerElement#3.OnClickInactiveSlot");
            game.Run("click GUISkipCustomerCooldown.OnClickAddQuestSlot");
            game.Run("click GUICustomerElement#2.OnClickActiveSlot");
            game.Run("click GUICustomer.OnClickDismiss");
            game.Run("click GUIDeleteQuest.OnClickDelete");

            // The skip request names quest 2, the customer placed in the newly bought slot.
            Assert.Equal(2, (int)game.Server.Received("customers__skipCustomer").Single()["questID"]);
            // the next waiting customer takes the dismissed one's slot after its wait
            Assert.Contains("window GUICustomer | 2/2 | 30 | 2 | trading_nextCustomer  00:05:00 | 2/2 | 40 | 5 | trading_ready", game.Run("show"));
            // The final coin count is checked, so the slot purchase and the skip must each be
            // charged exactly once.
            Assert.Contains("coins 14", game.Run("show"));
        }
    }

    [Fact]
    public void SlotWithoutTheCoinsOpensNotEnoughCurrency()
    {
        // With coins set to 4, the slot price can't be paid.
        using (GameSession game = Farm(farm => farm["player"]["coins"] = 4))
        {
            game.Run("tap tradingpost");
            game.Run("click GUICustomerElement#3.OnClickEmptySlot");
            game.Run("click GUIAddQuestSlot.OnClickBuy");

            Assert.Contains("window GUINotEnoughCurrency", game.Run("show"));
            // The insufficient-funds window opens on the client alone; no buySlot request may
            // reach the server.
            Assert.Empty(game.Server.Received("customers__buySlot"));
        }
    }

    [Fact]
    public void LeasedTruckShowsItsLeasingTimeAndATravellingTruckIsBroughtBackForACoin()
    {
        // Setting item 25 to 3 gives the farm what leasing the second truck requires.
        using (GameSession game = Farm(farm => farm["items"]["25"] = 3))
        {
            game.Run("tap tradingpost");
            game.Run("click GUICustomer.OnClickLeaseTruck");
            game.Run("click LeaseButton1.OnClick");
            game.Run("tap tradingpost");
            game.Run("click GUICustomer.OnClickLeaseTruck");
            // The lease window shows the remaining lease as 02:59:5x, the full lease length and a
            // price of 8.
            Assert.Matches(@"window GUILeaseTruck \| 02:59:5\d \| 01:00:00 \| 8 \|", game.Run("show"));
            // The rent request names truck id 2, the truck the lease button made available.
            Assert.Equal(2, (int)game.Server.Received("customers__rentTruck").Single()["id"]);

            game.Run("tap tradingpost");
            game.Run("click GUICustomerElement#1.OnClickActiveSlot");
            game.Run("click GUICustomer.OnClickDeliver");
            // the second delivery takes the other truck, so the third offers to bring one back
            game.Run("tap tradingpost");
            game.Run("click GUICustomerElement#2.OnClickActiveSlot");
            game.Run("click GUICustomer.OnClickDeliver");
            game.Run("tap tradingpost");
            game.Run("click GUICustomer.OnClickDeliver");
            // With both trucks on the road, the third delivery opens the accelerate dialog instead
            // of sending a truck.
            game.Run("click GUITruckAccelerate.OnClickAccelerate");

            Assert.Equal(1, (int)game.Server.Received("customers__bringBackTruck").Single()["truckID"]);
            // Truck index 0 is back, since its transit time is zero or less. It still holds 30
            // money, because bringing it back does not collect its earnings.
            Assert.True(TradingManager.Trucks[0].TransitDuration <= 0 && TradingManager.Trucks[0].Money == 30);
            Assert.Contains("coins 7", game.Run("show"));
        }
    }

    [Fact]
    public void WholesaleCustomerIsServedForXpThenTheNextIsDismissedAndItsSuccessorCalledAtOnce()
    {
        // The first special customer is deep-cloned and appended, so a second wholesale customer
        // exists once the first is served.
        using (GameSession game = Farm(farm => farm["newSpecialCustomers"].AsArray().Add(farm["newSpecialCustomers"][0].DeepClone())))
        {
            game.Run("tap ship");
            game.Run("click GUIWholesaleCustomer.OnClickDeliver");
            // Serving grants 100 XP, and the player's line then reads level 4 with 170 XP.
            Assert.Equal(100, (int)game.Server.Received("customers__serveSpecialCustomer").Single()["expAmount"]);
            Assert.Contains("player Farmer: level 4, XP 170", game.Run("show"));

            game.Run("click GUIWholesaleCustomer.OnClickSkipCooldown");
            game.Run("click GUISkipWholesaleCustomerCooldown.OnClickSkipCooldown");
            game.Run("click GUIWholesaleCustomer.OnClickDismiss");
            // Button2 confirms the dismissal dialog. Both the cooldown skip and the dismissal must
            // each post exactly one request.
            game.Run("click Button2.OnClick");

            Assert.Single(game.Server.Received("customers__skipSpecialCustomerCooldown"));
            Assert.Single(game.Server.Received("customers__skipSpecialCustomer"));
            // After the dismissal, the successor's inactive timer starts at about ten minutes and
            // is read as 00:09:59.
            Assert.Contains("window GUIWholesaleCustomer | 00:09:59 | wholesale_inactiveTimeRemainingDesc", game.Run("show"));
        }
    }

    [Fact]
    public void StallTakesAnOfferGivesOneBackGrowsAndKeepsItsMessageAndEarnings()
    {
        using (GameSession game = Farm())
        {
            game.Run("tap marketplace");
            game.Run("click GUIMarketplaceSlotElement#2.OnClickActiveSlot");
            // A product is picked from storage for slot 2 and inserted. Slot 1's existing offer is
            // then taken back, and the remove dialog states that its fee is kept.
            game.Run("click GUIStorageMenuItem#1.OnClickTrash");
            game.Run("click GUIMarketplaceProductInsert.OnClickInsert");
            game.Run("click GUIMarketplaceSlotElement#1.OnClickActiveSlot");
            Assert.Contains("window GUIMarketplaceProductRemove | 5/5 | 20 | Take the offer back? The fee of 2 money is not given back.", game.Run("show"));
            game.Run("click GUIMarketplaceProductRemove.OnClickRemove");
            game.Run("click GUIMarketplaceSlotElement#3.OnClickInactiveSlot");
            game.Run("click GUIMarketplaceBuySlot.OnClickBuy");
            game.Run("click GUIMarketplaceSlotElement#1.OnClickUpgradeSlot");
            game.Run("click GUIMarketplaceUpgradeSlot.OnClickUpgrade");
            // The overview reflects the bought slot 3 and the upgraded slot 1, with capacities 10
            // and 5.
            Assert.Contains("window GUIMarketplaceOverview | 0/10 | 1/5 | 2 | 0/5 | 10 | 10 | 10 | Fresh goods", game.Run("show"));

            game.Run("type GUIMarketplaceOverview.inputMessage Cheap wheat");
            game.Run("click GUIMarketplaceOverview.OnClickClose");
            // Closing the overview and triggering the building action sends the typed message to
            // the server.
            game.Run("click BuildingMarketplace.Action");

            Assert.Equal("Cheap wheat", (string)game.Server.Received("marketstand__setMessage").Single()["message"]);
            // The ssid entry is dropped, and the remaining keys are sorted ordinally and joined,
            // so the insert request is compared field by field regardless of key order.
            Assert.Equal("amount=1,itemID=1,price=2,slot=2,uniqueID=9", string.Join(",", game.Server.Received("marketstand__insertItem").Single()
                .Where(entry => entry.Key != "ssid").OrderBy(entry => entry.Key, StringComparer.Ordinal).Select(entry => entry.Key + "=" + entry.Value)));
            Assert.Contains("money 489, coins 8", game.Run("show"));
        }
    }

    [Fact]
    public void ALowerPriceToggleTakesTheMiddleOnesPlace()
    {
        using (GameSession game = Farm())
        {
            game.Run("tap marketplace");
            game.Run("click GUIMarketplaceSlotElement#2.OnClickActiveSlot");
            game.Run("click GUIStorageMenuItem#1.OnClickTrash");
            // Nine forward clicks raise the amount from 1 to 10, matching the 10 shown in the
            // insert window.
            for (int i = 0; i < 9; i++)
                game.Run("click UINumberInput.OnClickForward");
            game.Run("click UIToggle0.OnClick");
            // With toggle 0 the insert window shows 2 and 18 for ten wheat.
            Assert.Contains("window GUIMarketplaceProductInsert | 10 | 2 | wheat (12x) | 18 | [10]", game.Run("show"));
            game.Run("click UIToggle4.OnClick");
            // Clicking toggle 4 replaces that choice, and the window shows 3 and 22.
            Assert.Contains("window GUIMarketplaceProductInsert | 10 | 3 | wheat (12x) | 22 | [10]", game.Run("show"));
        }
    }

    [Fact]
    public void SlotUpgradeWithoutTheMoneyIsOfferedForCoins()
    {
        // Money is set to 10, too little for the slot upgrade, so the upgrade falls back to a
        // premium offer priced at 40.
        using (GameSession game = Farm(farm => farm["player"]["money"] = 10))
        {
            game.Run("tap marketplace");
            game.Run("click GUIMarketplaceSlotElement#1.OnClickUpgradeSlot");
            game.Run("click GUIMarketplaceUpgradeSlot.OnClickUpgrade");
            Assert.Contains("window GUIProduceWithPremium | 40 |", game.Run("show"));
            game.Run("click GUIProduceWithPremium.OnClickProduce");

            Assert.Single(game.Server.Received("marketstand__upgradeSlotForCoins"));
            Assert.Contains("window GUIMarketplaceOverview | 5/10 | 20 |", game.Run("show"));
            // Money stays at 10 because the upgrade was paid in coins through upgradeSlotForCoins.
            Assert.Contains("money 10, coins 18", game.Run("show"));
        }
    }
}
