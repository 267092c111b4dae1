/*
 * Keeps the farm economy's client state in static lists: item stock, storage capacities, recipes,
 * animals and running productions. It ties that state to building selection, GUI dialogs and
 * server calls. Request methods check local state, open a dialog or send a NetworkRequests call.
 * Callback and Set/Add methods write server results back into the lists and refresh the ring or
 * stock menu. Production and stock requests can apply their result locally before the server
 * answers: a placeholder production with ID -1 is added and later swapped for the server's entry,
 * while Update counts production timers down every frame. Awake must run before any static method,
 * because it sets the shared instance and creates the Animals and Productions lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One scene component registers itself as the static instance in Awake. Static methods use that
/// instance to start coroutines and to reach the serialized sound lists, so they fail if no
/// instance exists.
/// </summary>
public class ProductionManager : MonoBehaviour
{
    #region Variables

    #region Stock
    /// <summary> Upgradable capacity of the silo </summary>
    public static int SiloCapacity { get; private set; }
    /// <summary> Upgradable capacity of the shelter </summary>
    public static int ShelterCapacity { get; private set; }
    #endregion

    #region Production
    /// <summary>
    /// Null until the first SetRecipes call, which can replace the crop and fruit recipes
    /// separately from the rest.
    /// </summary>
    public static List<Recipe> Recipes { get; private set; }
    #endregion

    #region Items
    /// <summary>
    /// Assigned by SetItems. AddItemAmount, SetItemAmount and IsLastAgricultureItem dereference the
    /// lookup result, so any item ID passed to them must be in this list.
    /// </summary>
    public static List<Item> Items { get; private set; }
    #endregion

    #region Animals
    /// <summary>
    /// Entries are matched by their stable's BuildingID. Amount counts the stable's animals and
    /// doubles as its production slot count in GetAvailableSlots.
    /// </summary>
    public static List<Animal> Animals { get; private set; }
    #endregion

    #region Productions
    /// <summary>
    /// Holds both server productions and local placeholders with a negative ID. Update lowers each
    /// Duration every frame.
    /// </summary>
    public static List<Production> Productions { get; private set; }
    #endregion

    #region Sounds
    /// <summary>
    /// Clips are chosen with Random.Range(0, Count), so each list must hold at least one clip
    /// before the matching sound is played.
    /// </summary>
    [SerializeField]
    private List<AudioClip> harvestFieldSounds;
    [SerializeField]
    private List<AudioClip> placeFieldSounds;
    [SerializeField]
    private List<AudioClip> collectProductSounds;
    [SerializeField]
    private AudioClip instantFinishSound;
    #endregion

    private static ProductionManager instance;
    #endregion

    #region Production / Recipe methods
    /// <summary>
    /// Chooses the recipes the ring menu offers. Fields and production buildings match
    /// recipe.BuildingID against the building's Data.Type, not its unique ID. Stables match recipes
    /// through the animal living in them. A recipe whose item has EventID &lt;= 0 is always
    /// offered. Otherwise it is offered only while an event with that ID has TimeRemaining &gt; 0.
    /// Any other building type does nothing.
    /// </summary>
    public static void InitializeRingMenu()
    {
        if (GameManager.SelectedBuilding != null)
        {
            if (GameManager.SelectedBuilding.GetType() == typeof(BuildingField) || GameManager.SelectedBuilding.GetType() == typeof(BuildingProduction))
            {
                List<Recipe> loadedRecipes = Recipes.FindAll(obj => obj.BuildingID == GameManager.SelectedBuilding.Data.Type && (obj.Item.EventID <= 0 || EventManager.Events.Exists(obj2 => obj2.ID == obj.Item.EventID && obj2.TimeRemaining > 0)));
                instance.StartCoroutine(InitializeRingMenuCoroutine(loadedRecipes));
            }
            else if (GameManager.SelectedBuilding.GetType() == typeof(BuildingStable))
            {
                // An animal entry with ID 0 is kept as an empty placeholder by AddAnimal, so both
                // a missing entry and ID 0 open the empty-stable dialog.
                Animal animal = Animals.Find(obj => obj.BuildingID == GameManager.SelectedBuilding.Data.ID.Value);
                if (animal != null && animal.ID != 0)
                {
                    List<Recipe> loadedRecipes = Recipes.FindAll(obj => obj.AnimalID == animal.ID && (obj.Item.EventID <= 0 || EventManager.Events.Exists(obj2 => obj2.ID == obj.Item.EventID && obj2.TimeRemaining > 0)));
                    instance.StartCoroutine(InitializeRingMenuCoroutine(loadedRecipes));
                }
                else
                    GameManager.GetGUIElement(typeof(GUIEmptyStable)).Open();
            }
        }
    }

    /// <summary>
    /// Outside the Production state it first waits until no network request is running, with the
    /// wait screen shown, and then opens the production menu. SelectedBuilding is checked again
    /// after waiting because the selection can be cleared while the coroutine yields. In the
    /// Production state it only refills the open ring menu.
    /// </summary>
    private static IEnumerator InitializeRingMenuCoroutine(List<Recipe> recipes)
    {
        if (GameManager.ActualGameState != GameManager.GameState.Production)
        {
            if (NetworkManager.RequestInProgress)
            {
                GameManager.ShowWaitForNetworkScreen();

                while (NetworkManager.RequestInProgress)
                {
                    yield return null;
                }

                // One more frame passes after the request flag clears before the wait screen is
                // hidden and the menu opened.
                yield return null;

                GameManager.ShowWaitForNetworkScreen(false);
            }

            if (GameManager.SelectedBuilding != null)
                GameManager.OpenProductionMenu();
        }

        if (GameManager.SelectedBuilding != null)
        {
            // Data.ID is nullable here, so the lifted comparison is false when the building has no
            // ID, and the ring menu then gets an empty production list.
            List<Production> productions = Productions.FindAll(obj => obj.BuildingID == GameManager.SelectedBuilding.Data.ID);
            ((GUIRingMenu)GameManager.GetGUIElement(typeof(GUIRingMenu))).Initialize(recipes, productions);
        }
    }

    public static void InitializeStockMenu(bool isSilo)
    {
        instance.StartCoroutine(InitializeStockMenuCoroutine(isSilo));
    }

    /// <summary>
    /// Waits for both the single-request flag and the batch flag, because stock amounts can still
    /// change from either one. Only then does it read the item list.
    /// </summary>
    private static IEnumerator InitializeStockMenuCoroutine(bool isSilo)
    {
        if (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress)
        {
            GameManager.ShowWaitForNetworkScreen();

            while (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress)
            {
                yield return null;
            }

            yield return null;

            GameManager.ShowWaitForNetworkScreen(false);
        }

        int capacity = isSilo ? SiloCapacity : ShelterCapacity;
        // The storage menu lists only items with a positive amount that belong to the requested
        // storage, next to that storage's capacity.
        List<Item> items = Items.FindAll(obj => obj.IsSilo == isSilo && obj.Amount > 0);

        GameManager.OpenStorageMenu();
        ((GUIStorageMenu)GameManager.GetGUIElement(typeof(GUIStorageMenu))).Initialize(items, capacity);
    }

    /// <summary>
    /// Asks the server what the selected stable's animal sells for. The answer arrives in
    /// InitializeSellAnimalCallback.
    /// </summary>
    public static void InitializeSellAnimalMenuRequest()
    {
        NetworkRequests.GetSellAnimalInfo(GameManager.SelectedBuilding.Data.ID.Value);
    }

    /// <summary>
    /// Shows the delete dialog in Animal mode with the money the server reported, and 0 as the
    /// second value.
    /// </summary>
    public static void InitializeSellAnimalCallback(int money)
    {
        ((GUIDeleteBuilding)GameManager.GetGUIElement(typeof(GUIDeleteBuilding))).Initialize(money, 0, GUIDeleteBuilding.DeleteType.Animal);
    }

    /// <summary>
    /// A new production is allowed only while the building has more slots than running productions.
    /// For example, a field has 4 slots, so 3 productions allow a fourth and 4 send the player to
    /// the full-queue branch. A shortfall does not stop the server request. It only skips the local
    /// placeholder, and the server is told hasEnoughResources is false.
    /// </summary>
    public static void ProduceItemRequest(Recipe recipe)
    {
        if (GameManager.SelectedBuilding == null)
            return;

        if (GetAvailableSlots(GameManager.SelectedBuilding) > Productions.FindAll(obj => obj.BuildingID == GameManager.SelectedBuilding.Data.ID.Value).Count)
        {
            bool hasEnoughResources = true;
            foreach (Item ingredient in recipe.Ingredients)
            {
                // Each ingredient is checked against stock by ID. The loop stops at the first
                // missing or short ingredient.
                Item item = Items.Find(obj => obj.ID == ingredient.ID);
                if (item == null || item.Amount < ingredient.Amount)
                {
                    hasEnoughResources = false;
                    // Pending batched requests are sent as soon as a shortfall is found, before
                    // the production request that reports it.
                    NetworkRequests.SendBatchedRequests();
                    break;
                }
            }

            // The placeholder is created before the request, so the ingredients are taken from
            // stock and the timer starts without waiting for the server.
            if (GameManager.SelectedBuilding is BuildingField)
            {
                if (hasEnoughResources)
                    CreateFakeProduction(recipe, GameManager.SelectedBuilding);

                NetworkRequests.PlantField(GameManager.SelectedBuilding.Data.ID.Value, recipe.ID, hasEnoughResources);
            }
            else if (GameManager.SelectedBuilding is BuildingProduction)
            {
                // If an ingredient would use up the last of a crop that no field is growing, the
                // last-item dialog is shown and no request is sent. The dialog is offered the
                // first field with fewer than 4 productions, or null if there is none.
                Item agricultureItem = recipe.Ingredients.Find(obj => IsLastAgricultureItem(obj.ID, obj.Amount));
                if (agricultureItem != null)
                {
                    ((GUILastItem)GameManager.GetGUIElement(typeof(GUILastItem))).Initialize(agricultureItem, BuildingManager.Buildings.Find(obj => obj is BuildingField && Productions.FindAll(obj2 => obj2.BuildingID == obj.Data.ID.Value).Count < 4), recipe);
                }
                else
                {
                    if (hasEnoughResources)
                        CreateFakeProduction(recipe, GameManager.SelectedBuilding);

                    NetworkRequests.ProduceItem(GameManager.SelectedBuilding.Data.ID.Value, recipe.ID, hasEnoughResources);
                }
            }
            else if (GameManager.SelectedBuilding is BuildingStable)
            {
                if (hasEnoughResources)
                    CreateFakeProduction(recipe, GameManager.SelectedBuilding);

                NetworkRequests.FeedAnimal(GameManager.SelectedBuilding.Data.ID.Value, recipe.ID, hasEnoughResources);
            }
        }
        else
        {
            if (GameManager.SelectedBuilding is BuildingField)
            {
                // Looks for a building whose Data.Type is 22 and that has a free slot. If it finds
                // one, the player is offered a jump to it. Otherwise the full-queue dialog opens
                // in its FieldNew state.
                Building freeBuilding = GetFreeBuilding(22);
                if (freeBuilding != null)
                {
                    ((GUIJumpToNextBuilding)GameManager.GetGUIElement(typeof(GUIJumpToNextBuilding))).Initialize(freeBuilding);
                }
                else
                {
                    ((GUIFullQueue)GameManager.GetGUIElement(typeof(GUIFullQueue))).Initialize(GUIFullQueue.GUIFullQueueState.FieldNew);
                }
            }
            else if (GameManager.SelectedBuilding is BuildingProduction)
            {
                // The full-queue dialog shows its upgrade state when UpgradeManager has an upgrade
                // entry for this building, and its new-building state otherwise.
                if (UpgradeManager.GetUpgrade(GameManager.SelectedBuilding.Data.ID.Value) != null)
                {
                    ((GUIFullQueue)GameManager.GetGUIElement(typeof(GUIFullQueue))).Initialize(GUIFullQueue.GUIFullQueueState.BuildingUpgrade);
                }
                else
                {
                    ((GUIFullQueue)GameManager.GetGUIElement(typeof(GUIFullQueue))).Initialize(GUIFullQueue.GUIFullQueueState.BuildingNew);
                }
            }
            else if (GameManager.SelectedBuilding is BuildingStable)
            {
                ((GUIFullQueue)GameManager.GetGUIElement(typeof(GUIFullQueue))).Initialize(GUIFullQueue.GUIFullQueueState.Animal);
            }
        }
    }

    /// <summary>
    /// The premium dialog only opens for a positive cost. A cost of zero or less leaves the server
    /// answer without any visible effect.
    /// </summary>
    public static void GetProduceWithPremiumCostCallback(List<Item> missingItems, int missingMoney, int uniqueID, int premiumCost, GUIProduceWithPremium.PremiumProductionType type, int? additionalID = null)
    {
        if (premiumCost > 0)
        {
            ((GUIProduceWithPremium)GameManager.GetGUIElement(typeof(GUIProduceWithPremium))).Initialize(missingItems, missingMoney, uniqueID, premiumCost, type, additionalID);
        }
    }

    /// <summary>
    /// Sends the premium or coin variant of an action. For Items, the request follows the type of
    /// the currently selected building. Every other type uses uniqueID directly, except Feed, which
    /// ignores it. The marketplace slot upgrade needs additionalID, and without it nothing is sent.
    /// An upgrade also asks for the item list again.
    /// </summary>
    public static void ProduceWithPremiumRequest(int uniqueID, GUIProduceWithPremium.PremiumProductionType type, int? additionalID)
    {
        switch (type)
        {
            case GUIProduceWithPremium.PremiumProductionType.Items:
                if (GameManager.SelectedBuilding is BuildingField)
                {
                    NetworkRequests.PlantFieldForPremium(GameManager.SelectedBuilding.Data.ID.Value, uniqueID);
                }
                else if (GameManager.SelectedBuilding is BuildingProduction)
                {
                    NetworkRequests.ProduceItemForPremium(GameManager.SelectedBuilding.Data.ID.Value, uniqueID);
                }
                else if (GameManager.SelectedBuilding is BuildingStable)
                {
                    NetworkRequests.FeedAnimalForPremium(GameManager.SelectedBuilding.Data.ID.Value, uniqueID);
                }
                break;
            case GUIProduceWithPremium.PremiumProductionType.Obstacle:
                NetworkRequests.DestroyObstacleForCoins(uniqueID);
                break;
            case GUIProduceWithPremium.PremiumProductionType.Upgrade:
                NetworkRequests.UpgradeBuildingForCoins(uniqueID);
                NetworkRequests.GetItems();
                break;
            case GUIProduceWithPremium.PremiumProductionType.Extension:
                NetworkRequests.BuyExtensionForCoins(uniqueID);
                break;
            case GUIProduceWithPremium.PremiumProductionType.Ruin:
                NetworkRequests.StartRuinRenovationForCoins(uniqueID);
                break;
            case GUIProduceWithPremium.PremiumProductionType.Feed:
                NetworkRequests.FeedDeer(true);
                break;
            case GUIProduceWithPremium.PremiumProductionType.MarketplaceSlotUpgrade:
                if (additionalID.HasValue)
                {
                    NetworkRequests.UpgradeMarketplaceSlotForCoins(uniqueID, additionalID.Value);
                }
                break;
        }
    }

    /// <summary>
    /// Collects one finished production. The output goes through a storage check first, then the
    /// production is removed locally, then stock and experience are added, and last the server is
    /// told. If the storage check fails, the production stays in the list and can be collected
    /// later.
    /// </summary>
    public static void CollectItemRequest(Production production, Building building = null)
    {
        Recipe recipe = Recipes.Find(obj => production.ItemID == obj.Item.ID);
        if (recipe == null)
        {
            Debug.LogError("Recipe is null");
            return;
        }

        // The check compares the recipe's output amount against the remaining space of the
        // storage its item goes to, the silo or the shelter.
        int freeStorage = (recipe.Item.IsSilo ? SiloCapacity : ShelterCapacity) - GetItemAmount(recipe.Item.IsSilo);
        if (recipe.Item.Amount > freeStorage)
        {
            ((GUIFullStorage)GameManager.GetGUIElement(typeof(GUIFullStorage))).Initialize(recipe.Item.IsSilo);
            return;
        }

        // Remove fails if the production is no longer in the list, which keeps a second collect of
        // the same object from adding items twice.
        if (!Productions.Remove(production))
        {
            Debug.LogError("No production available");
            return;
        }

        // A building is passed only by the bulk overload, which plays the collect sound and
        // refreshes the building once after the whole loop, not for each production.
        bool selectedBuilding = building != null;

        if (!selectedBuilding)
        {
            // When no building is given, it is looked up by the production's BuildingID. That
            // building must exist, as it is dereferenced for experience and state.
            building = BuildingManager.Buildings.Find(obj => obj.Data.ID.Value == production.BuildingID);
        }

        AddItemAmount(recipe.Item.ID, recipe.Item.Amount, building);
        GameManager.AddExperience(recipe.Item.HarvestExp, building.transform);

        if (!selectedBuilding)
        {
            instance.ChangeProductionStates(building, ProductionType.Collect);
        }

        // The server request depends on the type of the production's building.
        if (building is BuildingField)
        {
            NetworkRequests.HarvestField(production.BuildingID, production.ID);
        }
        else if (building is BuildingProduction)
        {
            NetworkRequests.CollectItem(production.BuildingID, production.ID);
        }
        else if (building is BuildingStable)
        {
            NetworkRequests.CollectAnimal(production.BuildingID, production.ID);
        }
    }

    /// <summary>
    /// Collects every production of the building whose Duration has reached zero or less. Each item
    /// still goes through its own storage check, so some productions may stay if storage fills up
    /// partway.
    /// </summary>
    public static void CollectItemRequest(Building building)
    {
        List<Production> productions = Productions.FindAll(obj => obj.BuildingID == building.Data.ID.Value && obj.Duration <= 0);

        if (productions != null)
        {
            foreach (Production production in productions)
            {
                CollectItemRequest(production, building);
            }
            instance.ChangeProductionStates(building, ProductionType.Collect);
        }
    }

    /// <summary>
    /// Only asks the server to abort a production that is still listed and has at least 5 seconds
    /// left.
    /// </summary>
    public static void AbortProductionRequest(Production production)
    {
        if (Productions.Exists(obj => obj.ID == production.ID) && production.Duration >= 5)
        {
            NetworkRequests.AbortProduction(production.BuildingID, production.ID);
        }
    }

    /// <summary>
    /// Applies a confirmed abort. It removes every entry with that production ID, refreshes the
    /// building's state and reopens the ring menu if it is showing. The building must still exist
    /// in BuildingManager.
    /// </summary>
    public static void AbortProductionCallback(int buildingID, int productionID)
    {
        AudioManager.PlaySound(instance.placeFieldSounds[UnityEngine.Random.Range(0, instance.placeFieldSounds.Count)]);

        Productions.RemoveAll(obj => obj.ID == productionID);
        BuildingManager.Buildings.Find(obj => obj.Data.ID.Value == buildingID).ChangeState(Building.BuildingActionState.Production);

        if (GameManager.ActualGameState == GameManager.GameState.Production)
            InitializeRingMenu();
    }

    /// <summary>
    /// A donation is sent only for a positive amount that the stock covers and that would not use
    /// up the last of a crop that is not being grown.
    /// </summary>
    public static void DonateItemRequest(int itemID, int amount)
    {
        if (amount > 0 && !IsLastAgricultureItem(itemID, amount))
        {
            Item item = Items.Find(obj => obj.ID == itemID);
            if (item != null && item.Amount >= amount)
            {
                NetworkRequests.DonateItem(itemID, amount);
            }
        }
    }

    /// <summary>
    /// Changes stock by exactly the amount the server returned. A flying display appears only if
    /// that amount is positive. The stock menu is then reopened for the storage that item belongs
    /// to.
    /// </summary>
    public static void DonateItemCallback(int itemID, int amount)
    {
        AudioManager.PlaySound(instance.collectProductSounds[UnityEngine.Random.Range(0, instance.collectProductSounds.Count)]);

        AddItemAmount(itemID, amount);
        InitializeStockMenu(GetItem(itemID).IsSilo);
    }

    public static void SellAnimalRequest()
    {
        NetworkRequests.SellAnimal(GameManager.SelectedBuilding.Data.ID.Value);
    }

    /// <summary>
    /// The instant-finish price is only requested while more than 5 seconds remain. The request
    /// follows the type of the selected building.
    /// </summary>
    public static void GetInstantFinishProductionCostRequest(Production production)
    {
        if (production != null && production.Duration > 5)
        {
            if (GameManager.SelectedBuilding is BuildingField)
            {
                NetworkRequests.GetInstantFinishCostForField(GameManager.SelectedBuilding.Data.ID.Value, production.ID);
            }
            else if (GameManager.SelectedBuilding is BuildingProduction)
            {
                NetworkRequests.GetInstantFinishCostForProduction(GameManager.SelectedBuilding.Data.ID.Value, production.ID);
            }
            else if (GameManager.SelectedBuilding is BuildingStable)
            {
                NetworkRequests.GetInstantFinishCostForAnimalProduction(GameManager.SelectedBuilding.Data.ID.Value, production.ID);
            }
        }
    }

    /// <summary>
    /// Shows the finish-now dialog for a positive price. The production is looked up again by ID,
    /// so the dialog gets null if it has already been removed.
    /// </summary>
    public static void GetInstantFinishProductionCostCallback(int premium, int productionID)
    {
        if (premium > 0)
        {
            ((GUIFinishImmediately)GameManager.GetGUIElement(typeof(GUIFinishImmediately))).Initialize(premium, Productions.Find(obj => obj.ID == productionID));
        }
    }

    /// <summary>
    /// Compares the price with the player's coins before any request. A shortage opens the
    /// not-enough-currency dialog instead.
    /// </summary>
    public static void InstantFinishProductionRequest(int diamondCost, Production production)
    {
        if (diamondCost <= GameManager.Player.Coins)
        {
            if (production != null && production.Duration > 5)
            {
                instance.StartCoroutine(InstantFinishProductionRequestCoroutine(production));
            }
        }
        else
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }
    }

    /// <summary>
    /// Waits for running requests, then checks the remaining time again, because the production may
    /// have got within 5 seconds while waiting. The request follows the type of the production's
    /// own building, not the current selection.
    /// </summary>
    private static IEnumerator InstantFinishProductionRequestCoroutine(Production production)
    {
        if (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress)
        {
            GameManager.ShowWaitForNetworkScreen();

            while (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress)
            {
                yield return null;
            }

            yield return null;

            GameManager.ShowWaitForNetworkScreen(false);
        }

        if (production != null && production.Duration > 5)
        {
            Building building = BuildingManager.Buildings.Find(obj => obj.Data.ID.Value == production.BuildingID);

            if (building != null)
            {
                if (building is BuildingField)
                {
                    NetworkRequests.InstantFinishField(production.BuildingID, production.ID);
                }
                else if (building is BuildingProduction)
                {
                    NetworkRequests.InstantFinishProduction(production.BuildingID, production.ID);
                }
                else if (building is BuildingStable)
                {
                    NetworkRequests.InstantFinishAnimalProduction(production.BuildingID, production.ID);
                }
            }
        }
    }

    /// <summary>
    /// Replaces the whole item list reference. Lists obtained earlier from Items are not updated.
    /// </summary>
    public static void SetItems(List<Item> allItems)
    {
        Items = allItems;
    }

    /// <summary>
    /// Sets an absolute amount, unlike AddItemAmount, and shows no display.
    /// </summary>
    public static void SetItemAmount(int itemID, int amount)
    {
        Items.Find(obj => obj.ID == itemID).Amount = amount;
    }

    public static void AddItemAmount(int itemID, int amount, int buildingID)
    {
        AddItemAmount(itemID, amount, BuildingManager.Buildings.Find(obj => obj.Data.ID.Value == buildingID));
    }

    /// <summary>
    /// Amount may be negative, as when CreateFakeProduction takes ingredients away. Only gains get
    /// a flying display. That display starts at the given building, then the last selected
    /// transform, then the camera front object. While visiting a friend, the gain is shown with the
    /// Diamonds display type. Any change to a silo item triggers the customer delivery check.
    /// </summary>
    public static void AddItemAmount(int itemID, int amount, Building building = null)
    {
        Item item = Items.Find(obj => obj.ID == itemID);
        item.Amount += amount;

        if (amount > 0)
        {
            Transform displayTransform = (building != null) ? building.transform : (GameManager.LastSelectedTransform ?? GameManager.CameraFrontObject);

            if (displayTransform != null)
            {
                if (!GameManager.ActualVisitedFriendID.HasValue)
                {
                    ObjectInfoDisplayManager.CreateFlyingDisplay(displayTransform, amount, "Icon_" + itemID, item.IsSilo ? ObjectInfoDisplayManager.FlyingDisplayType.SiloProduct : ObjectInfoDisplayManager.FlyingDisplayType.ShelterProduct, new Vector2(70f, 70f));
                }
                else
                {
                    ObjectInfoDisplayManager.CreateFlyingDisplay(displayTransform, amount, "Icon_" + itemID, ObjectInfoDisplayManager.FlyingDisplayType.Diamonds, new Vector2(70f, 70f));
                }
            }
            else
            {
                Debug.LogWarning("No transform found for " + item.Name);
            }
        }

        if (item.IsSilo)
            TradingManager.UpdateCustomerDeliveryCheck();
    }

    public static void SetRecipes(List<Recipe> recipes, bool isSilo)
    {
        if (Recipes != null && Recipes.Count > 0)
        {
            // isSilo here means crop or fruit only. SetRecipes(list, true) removes all crop and
            // fruit recipes and appends list, while SetRecipes(list, false) removes all others. A
            // category of product is treated as non-silo here, even though Item.IsSilo counts it
            // as silo.
            Recipes.RemoveAll(obj => (obj.Item.Category == "crop" || obj.Item.Category == "fruit") == isSilo);
        }
        else
        {
            Recipes = new List<Recipe>();
        }
        Recipes.AddRange(recipes);
    }
    #endregion

    #region Stock Methods
    /// <summary>
    /// Sets both capacities at once. The overload below updates only one storage.
    /// </summary>
    public static void SetStock(int siloCapacity, int shelterCapacity)
    {
        SiloCapacity = siloCapacity;
        ShelterCapacity = shelterCapacity;
    }

    public static void SetStock(int capacity, bool fromSilo)
    {
        if (fromSilo)
            SiloCapacity = capacity;
        else
            ShelterCapacity = capacity;
    }
    #endregion

    #region Animal Methods
    /// <summary>
    /// Replaces the animal list reference.
    /// </summary>
    public static void SetAnimals(List<Animal> animals)
    {
        Animals = animals;
    }

    /// <summary>
    /// Merges an animal into its stable's single entry. An ID 0 entry takes the new ID and amount.
    /// An entry with a real ID adds the amount. Example: a stable with 2 animals receiving 1 ends
    /// with Amount 3. The building's shop state is refreshed only when not visiting a friend.
    /// </summary>
    public static void AddAnimal(Animal animal)
    {
        Animal existingAnimal = Animals.Find(obj => obj.BuildingID == animal.BuildingID);

        if (existingAnimal == null)
        {
            Animals.Add(animal);
        }
        else
        {
            if (existingAnimal.ID == 0)
            {
                existingAnimal.ID = animal.ID;
                existingAnimal.Amount = animal.Amount;
            }
            else
            {
                existingAnimal.Amount += animal.Amount;
            }
        }

        if (GameManager.ActualVisitedFriendID == null)
            BuildingManager.Buildings.Find(obj => obj.Data.ID == animal.BuildingID).ChangeState(Building.BuildingActionState.Shop);
    }

    /// <summary>
    /// The stable must have an animal entry. With more than one animal, the count drops by one and
    /// the ring menu is refreshed. Removing the last animal deletes the entry and closes the open
    /// window.
    /// </summary>
    public static void RemoveAnimal(int buildingID)
    {
        Animal animal = Animals.Find(obj => obj.BuildingID == buildingID);
        if (animal.Amount > 1)
        {
            animal.Amount--;
            if (GameManager.ActualGameState == GameManager.GameState.Production)
                InitializeRingMenu();
        }
        else
        {
            Animals.Remove(animal);
            if (GameManager.ActualGameState == GameManager.GameState.Production)
                GameManager.CloseOpenWindow();
        }
        BuildingManager.Buildings.Find(obj => obj.Data.ID == animal.BuildingID).ChangeState(Building.BuildingActionState.Shop);
    }
    #endregion

    #region Production Methods
    /// <summary>
    /// Clears all productions and resets the state of every field, production and stable building,
    /// so none keeps showing a finished or running product.
    /// </summary>
    public static void DeleteAllProductions()
    {
        Productions.Clear();
        foreach (Building building in BuildingManager.Buildings)
        {
            if (building is BuildingField || building is BuildingProduction || building is BuildingStable)
                building.ChangeState(Building.BuildingActionState.Production);
        }

        if (GameManager.ActualGameState == GameManager.GameState.Production)
            InitializeRingMenu();
    }

    /// <summary>
    /// Replaces all of one building's productions with the server's list, including any
    /// placeholders on it. The building must exist, as ChangeProductionStates dereferences it.
    /// </summary>
    public static void SetProduction(int buildingID, List<Production> productions, ProductionType productionType)
    {
        Productions.RemoveAll(obj => obj.BuildingID == buildingID);
        Productions.AddRange(productions);

        Building building = BuildingManager.Buildings.Find(obj => obj.Data.ID.Value == buildingID);
        instance.ChangeProductionStates(building, productionType);
    }

    /// <summary>
    /// Swaps local placeholders for the server's productions. Each server entry replaces the first
    /// placeholder with a negative ID on the same building and item.
    /// </summary>
    public static void ChangeFakeToRealProductions(List<Production> productions)
    {
        if (productions != null && Productions != null)
        {
            foreach (Production production in productions)
            {
                // A replaced entry now has the server's ID, so with two placeholders of the same
                // item the second server entry finds the second placeholder.
                int updateIndex = Productions.FindIndex(obj => obj.ID < 0 && obj.BuildingID == production.BuildingID && obj.ItemID == production.ItemID);
                if (updateIndex >= 0 && updateIndex < Productions.Count)
                {
                    Productions[updateIndex] = production;
                }
            }

            if (GameManager.ActualGameState == GameManager.GameState.Production)
                InitializeRingMenu();
        }
    }

    /// <summary>
    /// Takes the ingredients from stock, then adds a placeholder production with ID -1 and Started
    /// 0. The state change and placement sound go to the selected building. In ProduceItemRequest
    /// this is the same building as the parameter.
    /// </summary>
    public static void CreateFakeProduction(Recipe recipe, Building building)
    {
        recipe.Ingredients.ForEach(obj => AddItemAmount(obj.ID, -obj.Amount, building));

        Production production = new Production();
        production.ID = -1;
        production.BuildingID = building.Data.ID.Value;
        production.Duration = recipe.Duration;
        production.ItemID = recipe.Item.ID;
        production.Started = 0;

        Productions.Add(production);

        instance.ChangeProductionStates(GameManager.SelectedBuilding, ProductionType.Produce);
    }

    /// <summary>
    /// Refreshes the building's production state and plays a sound for the action. Initialization
    /// plays no sound. The ring menu is rebuilt only when the changed building is the one selected
    /// in the Production state.
    /// </summary>
    private void ChangeProductionStates(Building building, ProductionType productionType)
    {
        building.ChangeState(Building.BuildingActionState.Production);

        switch (productionType)
        {
            case ProductionType.Produce:
                AudioManager.PlaySound(placeFieldSounds[UnityEngine.Random.Range(0, placeFieldSounds.Count)]);
                break;
            case ProductionType.Collect:
                if (building is BuildingField)
                {
                    // Two harvest clips get second arguments from 0 to 0.25 and from 0.25 to 0.5.
                    AudioManager.PlaySound(harvestFieldSounds[UnityEngine.Random.Range(0, harvestFieldSounds.Count)], UnityEngine.Random.value * 0.25f);
                    AudioManager.PlaySound(harvestFieldSounds[UnityEngine.Random.Range(0, harvestFieldSounds.Count)], 0.25f + UnityEngine.Random.value * 0.25f);
                }
                else if (building is BuildingStable)
                {
                    ((BuildingStable)building).PlayAnimalSound();
                }
                else
                {
                    AudioManager.PlaySound(collectProductSounds[UnityEngine.Random.Range(0, collectProductSounds.Count)]);
                }
                break;
            case ProductionType.InstantFinish:
                AudioManager.PlaySound(instantFinishSound);
                break;
        }

        if (GameManager.ActualGameState == GameManager.GameState.Production && GameManager.SelectedBuilding != null && GameManager.SelectedBuilding.Data.ID.Value == building.Data.ID.Value)
        {
            InitializeRingMenu();
        }
    }
    #endregion

    #region Various Methods
    /// <summary>
    /// Returns "Unknown Item" instead of null for an ID missing from the list.
    /// </summary>
    public static string GetItemName(int itemID)
    {
        Item item = Items.Find(obj => obj.ID == itemID);
        return (item != null) ? item.Name : "Unknown Item";
    }

    public static Item GetItem(int itemID)
    {
        return Items.Find(obj => obj.ID == itemID);
    }

    /// <summary>
    /// A field always has 4 slots and a stable has one per animal. Any other building has as many
    /// slots as its level, so a level 3 production building runs up to 3 productions at once.
    /// </summary>
    public static int GetAvailableSlots(Building building)
    {
        if (building is BuildingField)
        {
            return 4;
        }
        else if (building is BuildingStable)
        {
            Animal animal = Animals.Find(obj => obj.BuildingID == building.Data.ID.Value);
            return animal != null ? animal.Amount : 0;
        }
        else
        {
            return building.Data.Level;
        }
    }

    public static bool IsLastAgricultureItem(Item item)
    {
        return IsLastAgricultureItem(item.ID, item.Amount);
    }

    /// <summary>
    /// True only for a crop whose whole stock equals amount and of which no production is listed.
    /// Example: 5 wheat in stock, 5 needed and no wheat growing gives true, while 6 in stock gives
    /// false. The item must exist, since its lookup result is dereferenced.
    /// </summary>
    public static bool IsLastAgricultureItem(int itemID, int amount)
    {
        ProductionManager.Item siloItem = GetItem(itemID);
        return siloItem.Category == "crop" && siloItem.Amount == amount && !Productions.Exists(obj => obj.ItemID == siloItem.ID);
    }

    /// <summary>
    /// Sums the amounts of all items in one storage. This is the fill level compared with capacity
    /// in CollectItemRequest.
    /// </summary>
    public static int GetItemAmount(bool fromSilo)
    {
        int amount = 0;
        List<Item> filteredItems = Items.FindAll(obj => obj.IsSilo == fromSilo);
        if (filteredItems != null && filteredItems.Count > 0)
        {
            filteredItems.ForEach(obj => amount += obj.Amount);
        }
        return amount;
    }

    /// <summary>
    /// Finds where the player can get an item. It tries a building of the recipe's type, or the
    /// animal's stable, that has a free slot. Otherwise it takes the animal's stable, the building
    /// already producing the item, or any building of the recipe's type. An item without a recipe
    /// is looked up among tree decorations. The result is null if nothing matches.
    /// </summary>
    public static Building GetFreeBuildingFromItem(int itemID)
    {
        Recipe recipe = Recipes.Find(obj => obj.Item.ID == itemID);
        if (recipe != null)
        {
            Building building = GetFreeBuilding(recipe.IsAnimalProduction ? recipe.AnimalID : recipe.BuildingID, recipe.IsAnimalProduction);

            if (building == null)
            {
                if (recipe.IsAnimalProduction)
                {
                    Animal animal = Animals.Find(obj => obj.ID == recipe.AnimalID);
                    if (animal != null)
                        building = BuildingManager.Buildings.Find(obj => obj.Data.ID == animal.BuildingID);
                }
                else
                {
                    Production production = Productions.Find(obj => obj.ItemID == itemID);
                    building = (production == null) ? BuildingManager.Buildings.Find(obj => obj.Data.Type == recipe.BuildingID) : BuildingManager.Buildings.Find(obj => obj.Data.ID == production.BuildingID);
                }
            }
            return building;
        }
        else
        {
            DecorationManager.Decoration tree = DecorationManager.Decorations.Find(obj => obj is DecorationManager.TreeDecoration && ((DecorationManager.TreeDecoration)obj).ItemID == itemID);
            if (tree != null)
            {
                return BuildingManager.Buildings.Find(obj => obj.Data.ID == tree.BuildingID);
            }
        }
        return null;
    }

    /// <summary>
    /// id is a building type, or an animal ID when isAnimalID is true. It returns the first
    /// matching building with more slots than productions, or null.
    /// </summary>
    public static Building GetFreeBuilding(int id, bool isAnimalID = false)
    {
        List<Building> buildings = null;
        if (isAnimalID)
        {
            Animal animal = Animals.Find(obj => obj.ID == id);
            if (animal != null)
            {
                buildings = BuildingManager.Buildings.FindAll(obj => obj.Data.ID == animal.BuildingID);
            }
        }
        else
        {
            buildings = BuildingManager.Buildings.FindAll(obj => obj.Data.Type == id);
        }

        if (buildings != null && buildings.Count > 0)
        {
            foreach (Building building in buildings)
            {
                if (GetAvailableSlots(building) > Productions.FindAll(obj => obj.BuildingID == building.Data.ID.Value).Count)
                {
                    return building;
                }
            }
        }

        return null;
    }
    #endregion

    #region Unity Methods
    /// <summary>
    /// Items and Recipes are not created here. They stay null until SetItems and SetRecipes run.
    /// </summary>
    private void Awake()
    {
        instance = this;

        Animals = new List<Animal>();
        Productions = new List<Production>();
    }

    private void Update()
    {
        foreach (Production production in Productions)
        {
            CheckForProductionDuration(production);
        }
    }

    /// <summary>
    /// Duration keeps falling until it reaches -1, and then the timer stops. The building's state
    /// is refreshed once, on the frame it crosses -1. Example: with 2 seconds left, bulk collection
    /// can take it after 2 seconds, but the state refresh comes after 3. Started grows only when it
    /// is not null.
    /// </summary>
    private static void CheckForProductionDuration(Production production)
    {
        if (production.Duration > -1)
        {
            production.Duration -= Time.deltaTime;
            if (production.Started != null)
                production.Started += Time.deltaTime;

            if (production.Duration <= -1)
            {
                Building building = BuildingManager.Buildings.Find(obj => obj.Data.ID == production.BuildingID);
                if (building != null)
                {
                    building.ChangeState(Building.BuildingActionState.Production);
                }
            }
        }
    }
    #endregion

    #region Classes
    [Serializable]
    public class Item
    {
        #region Variables
        /// <summary> Name of the item </summary>
        public string Name;
        /// <summary> ID of the item </summary>
        public int ID;
        /// <summary> Amount of the item in the player's storage </summary>
        public int Amount;
        /// <summary> Defines if the item is a production or agriculture item </summary>
        public string Category;
        /// <summary> Trash reward of the item </summary>
        public float TrashReward;
        /// <summary> User experience for collecting the item </summary>
        public int HarvestExp;
        /// <summary> Price of the item </summary>
        public int ItemPrice;
        /// <summary> ID of the event that needs to be available to craft the item </summary>
        public int EventID;
        #endregion

        #region item is stored in siloCapacity
        /// <summary>
        /// Crop, product and fruit items count against the silo, and every other category counts
        /// against the shelter.
        /// </summary>
        public bool IsSilo { get { return Category == "crop" || Category == "product" || Category == "fruit"; } }
        #endregion

        #region Methods
        /// <summary>
        /// Copies every field except Amount, which stays 0 in the copy.
        /// </summary>
        public Item ReturnCopy()
        {
            Item item = new Item();
            item.ID = ID;
            item.Name = Name;
            item.Category = Category;
            item.TrashReward = TrashReward;
            item.HarvestExp = HarvestExp;
            item.ItemPrice = ItemPrice;
            item.EventID = EventID;
            return item;
        }
        #endregion
    }

    [Serializable]
    public class Recipe
    {
        #region Variables
        /// <summary> ID of the recipe </summary>
        public int ID;
        /// <summary> Item's data created by the recipe </summary>
        public Item Item;
        /// <summary> List of ingredients for the recipe </summary>
        public List<Item> Ingredients;
        /// <summary> Duration of the production </summary>
        public int Duration;
        /// <summary> ID of the building that needs to be selected to produce the item </summary>
        public int BuildingID;
        /// <summary> If recipe is for animals, this will be their id and used instead of the building id </summary>
        public int AnimalID;
        /// <summary> Level needed to unlock the item </summary>
        public int Level;
        #endregion

        #region item is animal product
        /// <summary>
        /// Any AnimalID above zero makes the recipe an animal recipe, so AnimalID is used instead
        /// of BuildingID in GetFreeBuildingFromItem.
        /// </summary>
        public bool IsAnimalProduction { get { return AnimalID > 0; } }
        #endregion
    }

    /// <summary>
    /// A negative ID marks a local placeholder from CreateFakeProduction that is waiting for
    /// ChangeFakeToRealProductions.
    /// </summary>
    public class Production
    {
        #region Variables
        /// <summary> ID of the production </summary>
        public int ID;
        /// <summary> ID of the building producing the item </summary>
        public int BuildingID;
        /// <summary> ID of the produced item </summary>
        public int ItemID;
        /// <summary> In seconds how long it will take until the item is produced </summary>
        public float Duration;
        /// <summary> How many seconds have passed since the production started </summary>
        public float? Started;
        #endregion
    }

    public class Animal
    {
        #region Variables
        /// <summary> ID of the animal </summary>
        public int ID;
        /// <summary> ID of the building housing the animal </summary>
        public int BuildingID;
        /// <summary> Available slots </summary>
        public int Amount;
        #endregion
    }

    /// <summary>
    /// Initialization has no case in ChangeProductionStates, so it only refreshes state and the
    /// ring menu, without a sound.
    /// </summary>
    public enum ProductionType
    {
        Collect,
        Produce,
        InstantFinish,
        Initialization
    }
    #endregion
}
