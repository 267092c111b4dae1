/*
 * Checks the shop, buying, build mode, deleting, gift boxes and special offers by sending commands
 * to a seeded farm session. Tests open the shop through the action bar, pick a tab and an entry,
 * then buy through the info window. After that they compare the "show" text, the client managers'
 * lists and the server's stored farm and request log. Seed edits are made before the session
 * starts, such as shop limits, currencies, building sizes or the gifts list.
 */
using System;
using System.Linq;
using FarmArray = System.Text.Json.Nodes.JsonArray;
using FarmObject = System.Text.Json.Nodes.JsonObject;
using Xunit;
using static GameSession;

/// <summary>
/// Jobs B1-B6: the shop, buying, the build mode, deleting, gift boxes and special offers.
/// </summary>
public class ShopTests
{
    [Fact]
    public void TheShopShowsItsTabsAnEntrysInfoAndWhyAFullEntryCannotBeBought()
    {
        // Limiting the fourth shop entry to 1 shows the coop as 1 / 1, so its row reads
        // shop_maximum in place of a buy option.
        using (GameSession game = Farm(farm => farm["shop"][3]["limit"] = 1))
        {
            game.Run("click GUIActionBar.OnClickShop");
            game.Run("click GUIShop.OnClickBuildings");
            // Each building entry lists name, owned / limit and price.
            Assert.Contains("window GUIBottom | shop_head | bakery | 1 / 2 | 150 | coop | 1 / 1 | 120 | shop_maximum", game.Run("show"));

            game.Run("click GUIShopElement#1.OnClickBuy");
            Assert.Contains("window GUIShopInfo | bakery | 150 | bakery_desc", game.Run("show"));
            // The info request carries the entry's id as a string, not a number.
            Assert.Equal("3", (string)game.Server.Received("shop__getInfo").Single()["id"]);

            // the coop is at its limit and has no next level: the popup says so
            game.Run("click GUIShopElement#2.OnClickNotEnoughLevel");
            // The level popup must replace the info window, not open beside it.
            string shown = game.Run("show");
            Assert.Contains("window GUINotEnoughLevel | coop | shop_maximum", shown);
            Assert.DoesNotContain("window GUIShopInfo", shown);
        }
    }

    [Fact]
    public void ABoughtBuildingIsPlacedInBuildModeAtAFreeCellAndCancellingForgetsTheShopEntry()
    {
        // Replacing the gifts with a single gift of type 51 makes the later gift tap create
        // structure 101, right after the bought building's 100.
        using (GameSession game = Farm(farm => farm["gifts"] = new FarmArray(new FarmObject { ["giftID"] = 1, ["fromUser"] = "Anna", ["typeID"] = 51 })))
        {
            game.Run("click GUIActionBar.OnClickShop");
            game.Run("click GUIShop.OnClickBuildings");
            game.Run("click GUIShopElement#1.OnClickBuy");
            game.Run("click GUIShopInfo.OnClickBuy");

            string shown = game.Run("show");
            Assert.Contains("window GUIBuild", shown);
            // Buying the 150 bakery leaves 350 money.
            Assert.Contains("money 350", shown);
            // The move request and the server's stored structure 100 must agree on the cell, and
            // the structure must have lost its unplaced mark.
            FarmObject move = game.Server.Received("buildmode__moveObject").Single();
            FarmObject bakery = game.Server.Structure(100);
            Assert.Equal(100, (int)move["id"]);
            Assert.Equal((int)move["x"], (int)bakery["x"]);
            Assert.Equal((int)move["y"], (int)bakery["y"]);
            Assert.Null(bakery["unplaced"]);
            // The last three requests are, in this order, the buy, the move to the free cell and
            // the overview refresh.
            Assert.Equal(new[] { "shop__buyShopItem", "buildmode__moveObject", "user__initOverview" }, game.Server.Log.Select(request => (string)request["request"]).Skip(game.Server.Log.Count - 3).ToArray());
            Assert.Equal("bakery", BuildingManager.Buildings.Single(building => building.Data.ID == 100).Data.Name);

            // after the cancel a gift structure no longer takes the bought entry's name
            game.Run("click GUIBuild.OnClickCancel");
            game.Run("click GUIBuild.OnClickClose");
            game.Run("tap Gift");
            // The gift's structure 101 takes its own name, not the name of the cancelled shop
            // entry.
            Assert.NotEqual("bakery", BuildingManager.Buildings.Single(building => building.Data.ID == 101).Data.Name);
        }
    }

    [Fact]
    public void WithNoFreeCellTheBoughtBuildingBecomesAGift()
    {
        using (GameSession game = Farm(farm =>
        {
            farm["gifts"] = new FarmArray();
            // Setting type 24's width to 40 cells leaves no free spot for it on the farm, so
            // placing it fails.
            farm["config"]["buildings"].AsArray().First(type => (int)type["typeID"] == 24)["sizeX"] = 40;
        }))
        {
            game.Run("click GUIActionBar.OnClickShop");
            game.Run("click GUIShop.OnClickBuildings");
            game.Run("click GUIShopElement#1.OnClickBuy");
            game.Run("click GUIShopInfo.OnClickBuy");

            Assert.Contains("popup | popup_noFreePosition", game.Run("show"));
            // The server is told there was no space, stores no structure 100 and adds type 24 as a
            // gift, the only one because the gifts list was emptied.
            Assert.Single(game.Server.Received("buildmode__noSpaceToPlace"));
            Assert.Null(game.Server.Structure(100));
            Assert.Equal(24, (int)game.Server.Farm["gifts"][0]["typeID"]);
            Assert.Single(SpecialOfferManager.ActualGifts);
        }
    }

    [Fact]
    public void AnAnimalGoesToItsStableAndAToolboxAddsItsTools()
    {
        using (GameSession game = Farm())
        {
            game.Run("click GUIActionBar.OnClickShop");
            game.Run("click GUIShop.OnClickAnimals");
            game.Run("click GUIShopElement#1.OnClickBuy");
            game.Run("click GUIShopInfo.OnClickBuy");
            // The animal joins stable 7, whose count goes from 2 to 3 in the client and on the
            // server.
            Assert.Equal(3, ProductionManager.Animals.Single(animal => animal.BuildingID == 7).Amount);
            Assert.Equal(3, (int)game.Server.Structure(7)["animals"][0]["animal_amount"]);

            game.Run("click GUIActionBar.OnClickShop");
            game.Run("click GUIShop.OnClickTools");
            game.Run("click GUIShopElement#1.OnClickBuy");
            game.Run("click GUIShopInfo.OnClickBuy");
            game.Run("tap shelter");
            // The toolbox adds its tools to the storage, which reads 17 / 50, and the server's
            // coins read 17.
            Assert.Contains("window GUIStorageMenu | 17 / 50 | 6 | 5 | 1 | 5 | storage_head", game.Run("show"));
            Assert.Equal(17, (int)game.Server.Player["coins"]);
        }
    }

    [Fact]
    public void AnAnimalBeyondTheStablesSpawnPointsIsOwnedAndTheGameGoesOn()
    {
        // Stable 7 already holds 6 animals, so the one bought is the seventh.
        using (GameSession game = Farm(farm => farm["structures"][6]["animals"][0]["animal_amount"] = 6))
        {
            game.Run("click GUIActionBar.OnClickShop");
            game.Run("click GUIShop.OnClickAnimals");
            game.Run("click GUIShopElement#1.OnClickBuy");
            game.Run("click GUIShopInfo.OnClickBuy");

            // The count reaches 7 while only 6 animal objects are active, so the extra animal is
            // owned without an object of its own.
            Assert.Equal(7, ProductionManager.Animals.Single(animal => animal.BuildingID == 7).Amount);
            Assert.Equal(6, UnityEngine.Engine.Objects.Count(o => o.name.StartsWith("Animal60") && o.activeInHierarchy));
        }
    }

    [Fact]
    public void ShortOfMoneyOpensTheCoinConverterAndShortOfDiamondsTheDiamondShop()
    {
        using (GameSession game = Farm(farm =>
        {
            // 100 money is below the bakery's 150, and a single coin is below the second
            // decoration's price.
            farm["player"]["money"] = 100;
            farm["player"]["coins"] = 1;
        }))
        {
            game.Run("click GUIActionBar.OnClickShop");
            game.Run("click GUIShop.OnClickBuildings");
            game.Run("click GUIShopElement#1.OnClickBuy");
            game.Run("click GUIShopInfo.OnClickBuy");
            Assert.Contains("window GUICoinConvertMenu", game.Run("show"));

            game.Run("click GUICoinConvertMenu.OnClickClose");
            game.Run("click GUIActionBar.OnClickShop");
            game.Run("click GUIShop.OnClickDecoration");
            game.Run("click GUIShopElement#2.OnClickBuy");
            game.Run("click GUIShopInfo.OnClickBuy");
            Assert.Contains("window GUINotEnoughCurrency", game.Run("show"));
            // Neither shortfall sends a buy request to the server.
            Assert.Empty(game.Server.Received("shop__buyShopItem"));
        }
    }

    [Fact]
    public void BuildModeSelectsDragsRotatesAndRefusesAnOccupiedCell()
    {
        using (GameSession game = Farm())
        {
            game.Run("click GUIActionBar.OnClickBuild");
            game.Run("tap well");
            // The drag to 6, 6 sends one move; the rotation sends another at the same cell with
            // direction 1.
            game.Run("drag well 6 6");
            game.Run("click GUIBuild.OnClickRotate");
            Assert.Equal(new[] { "6 6 0", "6 6 1" }, game.Server.Received("buildmode__moveObject").Select(move => move["x"] + " " + move["y"] + " " + move["dir"]).ToArray());
            FarmObject well = game.Server.Structure(14);
            Assert.Equal(new[] { 6, 6, 1 }, new[] { (int)well["x"], (int)well["y"], (int)well["rotation"] });

            // the field's cell is taken: the drop is not sent, and cancel puts the well back
            game.Run("drag well 14 20");
            game.Run("click GUIBuild.OnClickCancel");
            // Still two moves: the drop on the taken cell was never sent.
            Assert.Equal(2, game.Server.Received("buildmode__moveObject").Count);
            // Cancel returns the well to its last accepted cell, 6, 6.
            Assert.Equal(new UnityEngine.Vector2(6, 6), BuildingManager.Buildings.Single(building => building.Data.ID == 14).Data.Coords);
        }
    }

    [Fact]
    public void DeletingABuildingAsksItsRefundAndRemovesIt()
    {
        using (GameSession game = Farm())
        {
            game.Run("click GUIActionBar.OnClickBuild");
            game.Run("tap well");
            game.Run("click GUIBuild.OnClickDelete");
            // The demolish popup offers a refund of 30.
            Assert.Contains("window GUIDeleteBuilding | popup_demolish_head | Demolish the well? | popup_demolish_btn | 30", game.Run("show"));

            game.Run("click GUIDeleteBuilding.OnClickDelete");
            Assert.Contains("money 530", game.Run("show"));
            Assert.Equal(14, (int)game.Server.Received("decoration__destroy").Single()["uniqueID"]);
            Assert.Null(game.Server.Structure(14));
            // The truth test on each entry skips buildings that test false, so removed ones do not
            // break the check.
            Assert.DoesNotContain(BuildingManager.Buildings, building => building && building.Data.ID == 14);
        }
    }

    [Fact]
    public void GiftBoxesGiveAStructureToPlaceOrTheirItemsOnce()
    {
        using (GameSession game = Farm())
        {
            // The seed farm holds two gift boxes.
            Assert.Equal(2, SpecialOfferManager.ActualGifts.Count);
            game.Run("tap Gift");
            Assert.Contains("window GUIBuild", game.Run("show"));
            // The first box holds a structure of type 51, created as id 100 and opened straight in
            // build mode to be placed.
            Assert.Equal(100, (int)game.Server.Received("buildmode__moveObject").Single()["id"]);
            Assert.Equal(51, BuildingManager.Buildings.Single(building => building.Data.ID == 100).Data.Type);

            game.Run("click GUIBuild.OnClickClose");
            game.Run("tap Gift");
            // The second box puts its items straight into storage, which then reads 13 / 50.
            game.Run("tap shelter");
            Assert.Contains("window GUIStorageMenu | 13 / 50 | 3 | 4 | 1 | 5 | storage_head", game.Run("show"));
            // Both boxes are used up, in the client and on the server.
            Assert.Empty(SpecialOfferManager.ActualGifts);
            Assert.Empty(game.Server.Farm["gifts"].AsArray());
        }
    }

    [Fact]
    public void ASpecialOfferIsShownBoughtForDiamondsAndRefreshed()
    {
        using (GameSession game = Farm())
        {
            game.Run("wait 5");
            game.Run("click GUISpecialOfferButton.OnClick");
            // The offer window shows amount, item, discount, texts and its remaining 23:59.
            Assert.Contains("window GUISpecialOffer | x 5 | well | 20% | popup_specialOffer_starter_headTop | popup_specialOffer_starter_desc | 23:59", game.Run("show"));

            game.Run("click GUISpecialOffer.OnClickBuy");
            // The wait after buying lets the offers refresh, seen as a second getSpecialOffer
            // request.
            game.Run("wait 5");
            string shown = game.Run("show");
            Assert.Contains("money 600, coins 10", shown);
            Assert.Equal(1, (int)game.Server.Received("shop__buySpecialOffer").Single()["id"]);
            Assert.Equal(2, game.Server.Received("shop__getSpecialOffer").Count);
            // The purchase arrives as two more gifts beside the two seeded ones, and no offer is
            // left afterwards.
            Assert.Equal(4, SpecialOfferManager.ActualGifts.Count);
            Assert.Empty(SpecialOfferManager.ActualOffers);
        }
    }
}
