/*
 * Builds the parameter tables for the game server's remote calls and hands each one to
 * NetworkManager.AddRequest, together with the NetworkCallbacks method that receives the reply. No
 * method here returns data itself. Almost every call puts GameManager.TestuserID under "ssid"; the
 * two login calls, GetTranslation and GetNews do not, and batched entries carry it only in the
 * outer batch table. A few production actions can instead be appended to one static batch list,
 * each wrapped with its call name and a running requestID. Update sends that list as a single
 * batch__processCalls request once more than two seconds pass with no new entry, and
 * SendBatchedRequests sends it at once. Each request also passes a NetworkManager cancel-check
 * mode: Similar for most, Nothing or Precise for a few.
 */
using UnityEngine;

/// <summary>
/// Everything here returns the result via the NetworkCallbacks callback functions
/// </summary>
public class NetworkRequests : MonoBehaviour {

    #region Batched Requests

    /// <summary>
    /// Seconds since the last entry was added or the last send. Update advances it only while the
    /// list holds entries. AddBatchedRequest and SendBatchedRequests both reset it to zero, so it
    /// always measures the quiet time since the latest change.
    /// </summary>
    static float RequestBatchTimer = 0;
    /// <summary>
    /// Pending batch entries. The list is static, so it is shared by every caller and by every
    /// instance of this component. Each element is a table with the keys request, requestID and
    /// data, built by AddBatchedRequest and sent as one array by SendBatchedRequests.
    /// </summary>
    static JsonArray RequestBatchList = new JsonArray();
    /// <summary>
    /// True only while entries are waiting in the list. Once SendBatchedRequests clears the list,
    /// this reads false again even though the batch request it created may not have been answered
    /// yet. It reports queued entries, not outstanding server work.
    /// </summary>
    public static bool RequestBatchInProgress { get { return RequestBatchList.Count > 0; } }

    /// <summary>
    /// Wraps every pending entry into one batch__processCalls request that carries the session id
    /// once, then empties the list and restarts the timer. With an empty list nothing is sent and
    /// nothing changes. Replies for all entries arrive at SendBatchedRequestsCallback, not at
    /// per-action callbacks such as PlantFieldCallback, so that callback has to tell the entries
    /// apart by requestID or request name.
    /// </summary>
    public static void SendBatchedRequests() {
        if (RequestBatchList.Count > 0) {
            JsonParser.JsonTable parameter = new JsonParser.JsonTable();
            parameter.Add("ssid", GameManager.TestuserID);
            parameter.Add("requests", RequestBatchList);
            // Each batch is queued (no duplicate check), since one still in flight must not drop
            // this one; AddRequest serializes the table at once, so clearing the list is safe.
            NetworkManager.AddRequest("batch__processCalls", parameter, NetworkCallbacks.SendBatchedRequestsCallback, NetworkManager.RequestCancelCheckTypes.Nothing);
            // Clearing also restarts requestID numbering, because AddBatchedRequest derives the id
            // from the list count. The next entry gets 0 again, so a requestID is unique only
            // within one batch, never across batches.
            RequestBatchList.Clear();
            // Resetting here keeps a leftover count from shortening the wait for the next batch.
            // Without it, the next entry would still start from zero anyway, but only because
            // AddBatchedRequest also resets the timer.
            RequestBatchTimer = 0;
        }
    }

    /// <summary>
    /// The requestID is the list count before this entry is added. For example, three calls in a
    /// row give 0, 1 and 2. Because each addition resets the timer, a send happens only after a
    /// quiet gap. A steady stream of additions less than two seconds apart keeps pushing the send
    /// back. Callers build the data table without ssid, because SendBatchedRequests adds it once at
    /// the top level.
    /// </summary>
    public static void AddBatchedRequest(JsonParser.JsonTable parameter, string functionName) {
        JsonParser.JsonTable batchParam = new JsonParser.JsonTable();
        batchParam.Add("request", functionName);
        batchParam.Add("requestID", RequestBatchList.Count);
        batchParam.Add("data", parameter);
        RequestBatchList.Add(batchParam);
        // Restarting the quiet-time count lets several quick actions join one batch instead of
        // being split across sends.
        RequestBatchTimer = 0;
    }

    /// <summary>
    /// Unity calls Update every frame only on an enabled instance of this component. Timed sending
    /// therefore needs such an instance in a scene; otherwise queued entries wait until
    /// SendBatchedRequests is called directly. For example, entries added at 0.0 s and 1.5 s each
    /// reset the timer, so the batch goes out on the first frame where more than 2 s have passed
    /// since 1.5 s, at about 3.5 s.
    /// </summary>
    void Update() {
        // The timer advances only while entries are queued. This keeps the idle time between
        // batches from counting toward the next one.
        if (RequestBatchList.Count > 0) {
            RequestBatchTimer += Time.deltaTime;
            // The comparison is strictly greater than 2 and is checked once per frame. The real
            // delay therefore overshoots two seconds by up to one frame's deltaTime. At 30 frames
            // per second, for example, that is up to about 33 ms extra.
            if (RequestBatchTimer > 2) {
                SendBatchedRequests();
            }
        }
    }

    #endregion

    #region User Management

    /// <summary>
    /// Logins with device ID and no password.
    /// </summary>
    /// <param name="ssid">Ssid.</param>
    public static void Login(string ssid) {
        // For device login, the ssid argument is sent under deviceID, not under an ssid key, on
        // top of the shared client fields from GetLoginMainParameter. The reply goes to
        // LoginCallback. The name-and-password overload uses the same server call but
        // LoginDifferentDeviceCallback, so the callback that runs tells the client which path was
        // taken.
        var mainParam = GetLoginMainParameter();
        mainParam.Add("deviceID", ssid);
        NetworkManager.AddRequest("user__login", mainParam, NetworkCallbacks.LoginCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Logins with Name and Password, in case the user wants to play this account on a differen device
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="password">Password.</param>
    public static void Login(string name, string password) {
        // This overload uses the same user__login call as the device overload but identifies the
        // account by name and password instead of deviceID. Both values go into the table as
        // given, with no local checks, and the reply reaches LoginDifferentDeviceCallback.
        var mainParam = GetLoginMainParameter();
        mainParam.Add("name", name);
        mainParam.Add("password", password);
        NetworkManager.AddRequest("user__login", mainParam, NetworkCallbacks.LoginDifferentDeviceCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Collects the client-describing fields that both login overloads share, so a field added here
    /// reaches both. No ssid is included; each caller appends its own identifying keys afterwards.
    /// </summary>
    private static JsonParser.JsonTable GetLoginMainParameter() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("version", GameManager.ServerVersion);
        mainParam.Add("clientVersion", GameManager.ClientVersion);
        mainParam.Add("timezone", TimeAddon.GetCurrentTimeZone());
        // Both lang and os are enum names turned into text. For example, SystemLanguage.English
        // becomes "English" and RuntimePlatform.Android becomes "Android", so the server receives
        // names, not numeric enum values.
        mainParam.Add("lang", Application.systemLanguage.ToString());
        string os = Application.platform.ToString();
        mainParam.Add("os", os);
        mainParam.Add("device", SystemInfo.deviceModel);
        return mainParam;
    }

    /// <summary>
    /// Changes the player password.
    /// </summary>
    /// <param name="password">Password.</param>
    public static void ChangePassword(string password) {
        // Sends the new password with the current session id to the user__registerAccount call,
        // not to a call named for password changes. The reply is routed to ChangePasswordCallback,
        // and the password string is sent unchanged.
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("password", password);
        NetworkManager.AddRequest("user__registerAccount", mainParam, NetworkCallbacks.ChangePasswordCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Requests the text table for the given language value. No ssid is attached, which sets this
    /// call apart from almost all others here. The result is handled in GetTranslationCallback.
    /// </summary>
    public static void GetTranslation(string language) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("lang", language);
        NetworkManager.AddRequest("user__getTranslation", mainParam, NetworkCallbacks.GetTranslationCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Initializes the game.
    /// </summary>
    public static void InitializeGame() {
        // The payload is only the session id, sent to user__initGame. Whatever game state comes
        // back is applied in InitializeGameCallback, not in this method.
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("user__initGame", mainParam, NetworkCallbacks.InitializeGameCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    /// <summary>
    /// Initializes the farm.
    /// </summary>
    public static void InitializeFarm() {
        // Posts to user__initializeFarm. GetFarmBuildings posts to the similarly named
        // user__initFarm, and the two replies go to different callbacks, so keep the call names
        // distinct when editing either method.
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("user__initializeFarm", mainParam, NetworkCallbacks.InitializeFarmCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Refreshs the Game State.
    /// </summary>
    public static void RefreshGameState() {
        // Sends only the session id to user__refreshGamestate. The refreshed state is handled by
        // RefreshGameStateCallback.
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("user__refreshGamestate", mainParam, NetworkCallbacks.RefreshGameStateCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Gets the User profile.
    /// </summary>
    public static void GetUserProfile() {
        // Profile data and profile statistics are separate server calls: user__getProfile here and
        // user__getProfileStats in GetUserStats. Each has its own callback, so one can be
        // requested without the other.
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("user__getProfile", mainParam, NetworkCallbacks.GetUserProfileCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Gets the User profile statistics
    /// </summary>
    public static void GetUserStats() {
        // Has the same single-field payload as GetUserProfile but a different call and callback.
        // The statistics reply is handled only in GetUserStatsCallback.
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("user__getProfileStats", mainParam, NetworkCallbacks.GetUserStatsCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Changes the user name.
    /// </summary>
    /// <param name="newName">New name.</param>
    public static void ChangeUserName(string newName) {
        // The new name is sent unchanged, with no length or character checks on the client side.
        // Unlike most calls in this class, it passes the Nothing cancel-check mode to
        // NetworkManager instead of Similar.
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("name", newName);
		NetworkManager.AddRequest("user__changeName", mainParam, NetworkCallbacks.ChangeUserNameCallback, NetworkManager.RequestCancelCheckTypes.Nothing);
    }

    /// <summary>
    /// Changes the user's avatar.
    /// </summary>
    /// <param name="index">Index.</param>
    public static void ChangeUserAvatar(int index) {
        // The avatar index travels as an int under avatar. Like ChangeUserName, this call passes
        // the Nothing cancel-check mode rather than Similar.
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("avatar", index);
        NetworkManager.AddRequest("user__changeAvatar", mainParam, NetworkCallbacks.ChangeUserAvatarCallback, NetworkManager.RequestCancelCheckTypes.Nothing);
    }

    /// <summary>
    /// Deletes a users account.
    /// </summary>
    public static void DeleteAccount() {
        // Sends only the session id to user__deleteAccount. The payload holds no confirmation
        // field, so calling this method is the whole client-side request.
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("user__deleteAccount", mainParam, NetworkCallbacks.DeleteAccountCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Gets the farm overview.
    /// </summary>
    public static void GetFarmOverview() {
        // Calls user__initOverview, not a call named after the overview. The reply is handled by
        // GetFarmOverviewCallback.
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("user__initOverview", mainParam, NetworkCallbacks.GetFarmOverviewCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Get user buildings.
    /// </summary>
    public static void GetFarmBuildings() {
        // The method is named for buildings, but the server call is user__initFarm. The building
        // data comes back through GetFarmBuildingsCallback.
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("user__initFarm", mainParam, NetworkCallbacks.GetFarmBuildingsCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The onStart value is passed through as a boolean. Requests made at start-up and later ones
    /// share the same call and the same GetUserStatusUpdateCallback.
    /// </summary>
    public static void GetUserStatusUpdate(bool onStart) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("onStart", onStart);
        NetworkManager.AddRequest("user__statusUpdate", mainParam, NetworkCallbacks.GetUserStatusUpdateCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Logs an error
    /// </summary>
    /// <param name="error"></param>
    public static void LogError(string error) {
        // Builds a diagnostic report around the error text. userid is added only when
        // GameManager.Player is not null, so an error logged before a player exists is still sent,
        // just without that key. Both client and server version strings are included next to the
        // device details.
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        if (GameManager.Player != null)
            mainParam.Add("userid", GameManager.Player.ID);
        mainParam.Add("error", error);
        // Joins device type and platform with one space. For example, deviceType Handheld on
        // Android gives "Handheld Android".
        mainParam.Add("platform", SystemInfo.deviceType + " " + Application.platform);
        mainParam.Add("device", SystemInfo.deviceModel);
        // Combines the core count, processor name and memory into one string. For example, 8 cores
        // and 4096 MB give "8x <processorType> 4096 MB".
        mainParam.Add("processor", SystemInfo.processorCount + "x " + SystemInfo.processorType + " " + SystemInfo.systemMemorySize + " MB");
        mainParam.Add("clientVersion", GameManager.ClientVersion);
        mainParam.Add("serverVersion", GameManager.ServerVersion);
        NetworkManager.AddRequest("user__logError", mainParam, NetworkCallbacks.LogErrorCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    #endregion

    #region Store

    /// <summary>
    /// Gets the shop inventory
    /// </summary>
    public static void GetShopInventory() {
        // Fetches the shop contents with the session id only. The inventory is processed in
        // GetShopInventoryCallback.
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("shop__getShopInventory", mainParam, NetworkCallbacks.GetShopInventoryCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Gets the shop building info.
    /// </summary>
    /// <param name="id">ID.</param>
    public static void GetShopBuildingInfo(string id) {
        // Here id is a string, unlike the int ids of the building calls, and it is sent unchanged
        // under id.
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("id", id);
        NetworkManager.AddRequest("shop__getInfo", mainParam, NetworkCallbacks.GetShopBuildingInfoCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Buys the building.
    /// </summary>
    /// <param name="id">String ID.</param>
    public static void BuyBuilding(string id) {
        // Buys by the same string id under the same key that GetShopBuildingInfo uses. The result
        // is handled in BuyBuildingCallback.
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("id", id);
        NetworkManager.AddRequest("shop__buyShopItem", mainParam, NetworkCallbacks.BuyBuildingCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    #endregion

    #region Building

    /// <summary>
    /// This is the regular upgrade. UpgradeBuildingForCoins sends the identical payload to
    /// buildmode__upgradeForCoins, and both replies go to UpgradeBuildingCallback, which therefore
    /// receives results from either payment path.
    /// </summary>
    public static void UpgradeBuilding(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("id", buildingID);
        NetworkManager.AddRequest("buildmode__upgrade", mainParam, NetworkCallbacks.UpgradeBuildingCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The coin-paid variant of UpgradeBuilding. It uses the same id key and the same callback;
    /// only the server call name differs.
    /// </summary>
    public static void UpgradeBuildingForCoins(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("id", buildingID);
        NetworkManager.AddRequest("buildmode__upgradeForCoins", mainParam, NetworkCallbacks.UpgradeBuildingCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The buildingID argument is sent under uniqueID, not id. SellAnimal uses the same key, so the
    /// info query and the sale refer to the same object value.
    /// </summary>
    public static void GetSellAnimalInfo(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        NetworkManager.AddRequest("shop__sellAnimalInfo", mainParam, NetworkCallbacks.GetSellAnimalInfoCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Performs the sale for the given uniqueID. Nothing here requires GetSellAnimalInfo to have
    /// been called first.
    /// </summary>
    public static void SellAnimal(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        NetworkManager.AddRequest("shop__sellAnimal", mainParam, NetworkCallbacks.SellAnimalCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Moves this building.
    /// </summary>
    public static void MoveBuilding(int id, int x, int y, int dir) {
        // Sends the building id with the new x and y position and the direction value dir, all as
        // ints. Like the name and avatar changes, it passes the Nothing cancel-check mode, one of
        // the few calls here that do not use Similar.
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("id", id);
        mainParam.Add("x", x);
        mainParam.Add("y", y);
        mainParam.Add("dir", dir);
        NetworkManager.AddRequest("buildmode__moveObject", mainParam, NetworkCallbacks.MoveBuildingCallback, NetworkManager.RequestCancelCheckTypes.Nothing);
    }
    /// <summary>
    /// Gets the refund amount for destroying this building.
    /// </summary>
    public static void GetDestroyBuildingRefundAmount(int id) {
        // Queries decoration__getRefundAmount by uniqueID. DestroyBuilding then sends the same key
        // to decoration__destroy, but nothing here links the two calls, so the refund shown and
        // the destroy request are independent.
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", id);
        NetworkManager.AddRequest("decoration__getRefundAmount", mainParam, NetworkCallbacks.GetDestroyBuildingRefundAmountCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Destroys by uniqueID through the decoration call group, the same key the refund query used.
    /// The result arrives in DestroyBuildingCallback.
    /// </summary>
    public static void DestroyBuilding(int id) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", id);
        NetworkManager.AddRequest("decoration__destroy", mainParam, NetworkCallbacks.DestroyBuildingCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Carries only the session id, with no building id or position, so the server learns nothing
    /// more than that this report was sent.
    /// </summary>
    public static void InformServerThatThereIsNoSpaceToPlace() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("buildmode__noSpaceToPlace", mainParam, NetworkCallbacks.InformServerThatThereIsNoSpaceToPlaceCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The config request is user__getItemConf. The item configuration is handled in
    /// GetConfigCallback.
    /// </summary>
    public static void GetConfig() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("user__getItemConf", mainParam, NetworkCallbacks.GetConfigCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Calls user__getSilo to load the stored items. The method name does not match the call name;
    /// results are handled in GetItemsCallback.
    /// </summary>
    public static void GetItems() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("user__getSilo", mainParam, NetworkCallbacks.GetItemsCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Requests the decoration configuration with only the session id, from user__decorationConfig.
    /// </summary>
    public static void GetDecorationConfig() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("user__decorationConfig", mainParam, NetworkCallbacks.GetDecorationConfigCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    #endregion

    #region Production

    /// <summary>
    /// Loads the production recipes with only the session id. The reply goes to
    /// GetProductionRecipesCallback.
    /// </summary>
    public static void GetProductionRecipes() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("production__getRecipes", mainParam, NetworkCallbacks.GetProductionRecipesCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    #region Fields
    /// <summary>
    /// With batchedRequest true, the table joins the shared batch without ssid and the reply comes
    /// through SendBatchedRequestsCallback after the batch is sent. Otherwise ssid is added and the
    /// request goes out at once, with its reply at PlantFieldCallback. Both paths carry id and
    /// itemID in the same form.
    /// </summary>
    public static void PlantField(int buildingID, int recipeID, bool batchedRequest) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("id", buildingID);
        mainParam.Add("itemID", recipeID);
        if (batchedRequest)
            AddBatchedRequest(mainParam, "production__plantField");
        else {
            // The session id is added only on the direct path. Adding it before the branch would
            // put a second copy of it inside each batched entry, next to the one the batch wrapper
            // already holds.
            mainParam.Add("ssid", GameManager.TestuserID);
            NetworkManager.AddRequest("production__plantField", mainParam, NetworkCallbacks.PlantFieldCallback, NetworkManager.RequestCancelCheckTypes.Similar);
        }
    }

    /// <summary>
    /// Premium planting is never batched. It always goes out directly with ssid to
    /// production__plantFieldForCoins, using the same id and itemID keys as PlantField.
    /// </summary>
    public static void PlantFieldForPremium(int buildingID, int recipeID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("id", buildingID);
        mainParam.Add("itemID", recipeID);
        NetworkManager.AddRequest("production__plantFieldForCoins", mainParam, NetworkCallbacks.PlantFieldForPremiumCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Harvesting a field is always batched; there is no direct path. Its result is seen only
    /// through SendBatchedRequestsCallback, and it is delayed until the batch is sent. plantID is
    /// added next to id.
    /// </summary>
    public static void HarvestField(int buildingID, int plantID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("id", buildingID);
        mainParam.Add("plantID", plantID);
        AddBatchedRequest(mainParam, "production__harvestSeeds");
    }

    /// <summary>
    /// This overload has no plantID. The entry holds only id and uses the same
    /// production__harvestSeeds call name.
    /// </summary>
    public static void HarvestField(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("id", buildingID);
        AddBatchedRequest(mainParam, "production__harvestSeeds");
    }
    #endregion

    #region Factories
    /// <summary>
    /// Uses the same batched-or-direct split as PlantField, but with the keys uniqueID and
    /// recipeID. The direct reply goes to ProduceItemCallback; the batched reply goes to
    /// SendBatchedRequestsCallback.
    /// </summary>
    public static void ProduceItem(int buildingID, int recipeID, bool batchedRequest) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("uniqueID", buildingID);
        mainParam.Add("recipeID", recipeID);
        if (batchedRequest)
            AddBatchedRequest(mainParam, "production__produce");
        else {
            // The session id is needed only on the direct path, because batched entries get it
            // from the batch wrapper.
            mainParam.Add("ssid", GameManager.TestuserID);
            NetworkManager.AddRequest("production__produce", mainParam, NetworkCallbacks.ProduceItemCallback, NetworkManager.RequestCancelCheckTypes.Similar);
        }
    }

    /// <summary>
    /// Premium production skips the batch and always sends directly to production__produceForCoins
    /// with uniqueID and recipeID.
    /// </summary>
    public static void ProduceItemForPremium(int buildingID, int recipeID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        mainParam.Add("recipeID", recipeID);
        NetworkManager.AddRequest("production__produceForCoins", mainParam, NetworkCallbacks.ProduceItemForPremiumCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Collection is always batched under production__collect, with productionID added next to
    /// uniqueID. No direct collect request exists in this class.
    /// </summary>
    public static void CollectItem(int buildingID, int productionID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("uniqueID", buildingID);
        mainParam.Add("productionID", productionID);
        AddBatchedRequest(mainParam, "production__collect");
    }

    /// <summary>
    /// This overload has no productionID. It sends just uniqueID to the same batched call.
    /// </summary>
    public static void CollectItem(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("uniqueID", buildingID);
        AddBatchedRequest(mainParam, "production__collect");
    }
    #endregion

    #region Farm Animals
    /// <summary>
    /// Applies the batched-or-direct pattern to production__feed, with uniqueID and recipeID.
    /// Direct replies go to FeedAnimalCallback.
    /// </summary>
    public static void FeedAnimal(int buildingID, int recipeID, bool batchedRequest) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("uniqueID", buildingID);
        mainParam.Add("recipeID", recipeID);
        if (batchedRequest)
            AddBatchedRequest(mainParam, "production__feed");
        else {
            // As in PlantField and ProduceItem, ssid is attached only when the request bypasses
            // the batch.
            mainParam.Add("ssid", GameManager.TestuserID);
            NetworkManager.AddRequest("production__feed", mainParam, NetworkCallbacks.FeedAnimalCallback, NetworkManager.RequestCancelCheckTypes.Similar);
        }
    }

    /// <summary>
    /// Premium feeding is always a direct request, to production__feedForCoins.
    /// </summary>
    public static void FeedAnimalForPremium(int buildingID, int recipeID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        mainParam.Add("recipeID", recipeID);
        NetworkManager.AddRequest("production__feedForCoins", mainParam, NetworkCallbacks.FeedAnimalForPremiumCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Always batched. The server call is production__take, not production__collect, even though
    /// the keys match CollectItem exactly.
    /// </summary>
    public static void CollectAnimal(int buildingID, int productionID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("uniqueID", buildingID);
        mainParam.Add("productionID", productionID);
        AddBatchedRequest(mainParam, "production__take");
    }

    /// <summary>
    /// This overload has no productionID. It is batched to production__take with uniqueID only.
    /// </summary>
    public static void CollectAnimal(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("uniqueID", buildingID);
        AddBatchedRequest(mainParam, "production__take");
    }
    #endregion

    #region Bushes
    /// <summary>
    /// Unlike fields, bush harvesting is never batched and is sent immediately. It passes the
    /// Precise cancel-check mode, which only a handful of calls in this class use.
    /// </summary>
    public static void HarvestBush(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        NetworkManager.AddRequest("production__harvestBush", mainParam, NetworkCallbacks.HarvestBushCallback, NetworkManager.RequestCancelCheckTypes.Precise);
    }
    #endregion

    #region Decorations
    /// <summary>
    /// Uses the Precise cancel-check mode. WorkRefillableDecoration shares WorkDecorationCallback,
    /// so that callback receives replies from both call names.
    /// </summary>
    public static void WorkDecoration(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        NetworkManager.AddRequest("decoration__work", mainParam, NetworkCallbacks.WorkDecorationCallback, NetworkManager.RequestCancelCheckTypes.Precise);
    }

    /// <summary>
    /// Has the same payload, cancel-check mode and callback as WorkDecoration; only the server call
    /// differs.
    /// </summary>
    public static void WorkRefillableDecoration(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        NetworkManager.AddRequest("decoration__workRefillable", mainParam, NetworkCallbacks.WorkDecorationCallback, NetworkManager.RequestCancelCheckTypes.Precise);
    }

    /// <summary>
    /// Refilling uses Similar rather than the Precise mode of the two work calls above.
    /// </summary>
    public static void RefillDecoration(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        NetworkManager.AddRequest("decoration__refill", mainParam, NetworkCallbacks.RefillDecorationCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The method is named for donating, but the server call is user__trashItem. itemID and amount
    /// are sent as given, with no local range check on amount.
    /// </summary>
    public static void DonateItem(int itemID, int amount) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("itemID", itemID);
        mainParam.Add("amount", amount);
        NetworkManager.AddRequest("user__trashItem", mainParam, NetworkCallbacks.DonateItemCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    #endregion

    /// <summary>
    /// Always sent directly, with both uniqueID and productionID. It does not touch the batch list,
    /// so any collect entries already queued for this building are still sent with the next batch.
    /// </summary>
    public static void AbortProduction(int buildingID, int productionID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        mainParam.Add("productionID", productionID);
        NetworkManager.AddRequest("production__abortProduction", mainParam, NetworkCallbacks.AbortProductionCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    #endregion

    #region Extensions

    /// <summary>
    /// Loads the extension configuration with the session id only.
    /// </summary>
    public static void GetExtensionConfiguration() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("extension__getExtensionConf", mainParam, NetworkCallbacks.GetExtensionConfigurationCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Extension prices are fetched separately from the configuration, and the two calls have
    /// separate callbacks.
    /// </summary>
    public static void GetExtensionPrice() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("extension__getExtensionPrice", mainParam, NetworkCallbacks.GetExtensionPriceCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// BuyExtensionForCoins sends the same extensionID to extension__buyForCoins. Both replies land
    /// in BuyExtensionCallback.
    /// </summary>
    public static void BuyExtension(int extensionID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("extensionID", extensionID);
        NetworkManager.AddRequest("extension__buyExtension", mainParam, NetworkCallbacks.BuyExtensionCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The coin-paid purchase. Its payload and callback are identical to BuyExtension; only the
    /// call name differs.
    /// </summary>
    public static void BuyExtensionForCoins(int extensionID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("extensionID", extensionID);
        NetworkManager.AddRequest("extension__buyForCoins", mainParam, NetworkCallbacks.BuyExtensionCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    #endregion

    #region StoryQuests

    /// <summary>
    /// Loads the story quest list through task__storyOverview.
    /// </summary>
    public static void GetStoryQuestOverview() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("task__storyOverview", mainParam, NetworkCallbacks.GetStoryQuestOverviewCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Claims the reward for one story quest, whose id is sent under id.
    /// </summary>
    public static void GetStoryQuestReward(int storyQuestID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("id", storyQuestID);
        NetworkManager.AddRequest("task__storyClaimReward", mainParam, NetworkCallbacks.GetStoryQuestRewardCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    #endregion

    #region Customers

    /// <summary>
    /// Customer orders are fetched from customers__getQuests. The reply is handled in
    /// GetCustomersCallback.
    /// </summary>
    public static void GetCustomers() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("customers__getQuests", mainParam, NetworkCallbacks.GetCustomersCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The customerID argument travels under questID, as it does for DismissCustomer and
    /// SkipCustomerCooldown.
    /// </summary>
    public static void ServeCustomer(int customerID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("questID", customerID);
        NetworkManager.AddRequest("customers__serveCustomer", mainParam, NetworkCallbacks.ServeCustomerCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Dismissal is the customers__skipCustomer call, again keyed by questID.
    /// </summary>
    public static void DismissCustomer(int customerID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("questID", customerID);
        NetworkManager.AddRequest("customers__skipCustomer", mainParam, NetworkCallbacks.DismissCustomerCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Uses its own call and callback, keyed by the same questID as serving and dismissing.
    /// </summary>
    public static void SkipCustomerCooldown(int customerID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("questID", customerID);
        NetworkManager.AddRequest("customers__skipCustomerCooldown", mainParam, NetworkCallbacks.SkipCustomerCooldownCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Buys a customer slot with only the session id; no slot index is sent.
    /// </summary>
    public static void BuyCustomerSlot() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("customers__buySlot", mainParam, NetworkCallbacks.BuyCustomerSlotCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    #endregion

    #region Trucks

    /// <summary>
    /// Truck state is loaded through customers__getTrucks, a call in the customers group.
    /// </summary>
    public static void GetTrucks() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("customers__getTrucks", mainParam, NetworkCallbacks.GetTrucksCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// A price query only. Renting is the separate RentTruck call.
    /// </summary>
    public static void GetTruckRentPrices() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("customers__getTruckPrices", mainParam, NetworkCallbacks.GetTruckRentPricesCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The truck id, sent under id, is the only value besides ssid.
    /// </summary>
    public static void RentTruck(int id) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("id", id);
        NetworkManager.AddRequest("customers__rentTruck", mainParam, NetworkCallbacks.RentTruckCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Sends no truck id, only the session id.
    /// </summary>
    public static void GetTruckMoney() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("customers__getTruckMoney", mainParam, NetworkCallbacks.GetTruckMoneyCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Calls customers__bringBackTruck with the key truckID, a different key name from the id that
    /// RentTruck uses.
    /// </summary>
    public static void SkipTruckTravelTime(int truckID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("truckID", truckID);
        NetworkManager.AddRequest("customers__bringBackTruck", mainParam, NetworkCallbacks.SkipTruckTravelTimeCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    #endregion

    #region WholesaleCustomer
    /// <summary>
    /// Every server call in this group uses the SpecialCustomer names, while the client methods say
    /// Wholesale.
    /// </summary>
    public static void GetWholesaleCustomer() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("customers__getSpecialCustomer", mainParam, NetworkCallbacks.GetWholesaleCustomerCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The expAmount value comes from the caller and is sent unchanged; the client does no check on
    /// it.
    /// </summary>
    public static void ServeWholesaleCustomer(int experienceAmount) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("expAmount", experienceAmount);
        NetworkManager.AddRequest("customers__serveSpecialCustomer", mainParam, NetworkCallbacks.ServeWholesaleCustomerCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Dismissal sends only the session id, because a single wholesale customer is addressed here.
    /// </summary>
    public static void DismissWholesaleCustomer() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("customers__skipSpecialCustomer", mainParam, NetworkCallbacks.DismissWholesaleCustomerCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Price lookup only. SkipWholesaleCustomerCooldown is the separate call that performs the
    /// skip.
    /// </summary>
    public static void GetSkipWholesaleCustomerCooldownPrice() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("customers__skipSpecialCustomerCooldownPrice", mainParam, NetworkCallbacks.GetSkipWholesaleCustomerCooldownPriceCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Performs the cooldown skip with only the session id. No price is passed back to the server.
    /// </summary>
    public static void SkipWholesaleCustomerCooldown() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("customers__skipSpecialCustomerCooldown", mainParam, NetworkCallbacks.SkipWholesaleCustomerCooldownCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    #endregion

    #region Tutorial
    /// <summary>
    /// The server call is user__incTutorial, and the reply is handled in GetTutorialStepCallback.
    /// </summary>
    public static void GetTutorialStep() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("user__incTutorial", mainParam, NetworkCallbacks.GetTutorialStepCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    #endregion

    #region Tasks

    /// <summary>
    /// Loads the current tasks with the session id only.
    /// </summary>
    public static void GetCurrentTask() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("task__getCurrentTasks", mainParam, NetworkCallbacks.GetCurrentTaskCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Finishes one task, keyed by taskID.
    /// </summary>
    public static void FinishTask(int taskID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("taskID", taskID);
        NetworkManager.AddRequest("task__finishTask", mainParam, NetworkCallbacks.FinishTaskCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// A cost lookup for one task; SkipTaskTimer sends the same taskID to perform the skip.
    /// </summary>
    public static void GetTaskTimerCost(int taskID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("taskID", taskID);
        NetworkManager.AddRequest("task__getTaskTimerCost", mainParam, NetworkCallbacks.GetTaskTimerCostCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Skips the timer for the given taskID. It does not depend on GetTaskTimerCost having been
    /// called.
    /// </summary>
    public static void SkipTaskTimer(int taskID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("taskID", taskID);
        NetworkManager.AddRequest("task__skipTaskTimer", mainParam, NetworkCallbacks.SkipTaskTimerCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The method says cancel, but the server call is task__skipTask. The reply goes to
    /// CancelTaskCallback.
    /// </summary>
    public static void CancelTaskRequest(int taskID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("taskID", taskID);
        NetworkManager.AddRequest("task__skipTask", mainParam, NetworkCallbacks.CancelTaskCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    #endregion

    #region Obstacles

    /// <summary>
    /// Obstacle prices come from user__obstacleConfig, a call in the user group rather than the
    /// obstacles group.
    /// </summary>
    public static void GetObstaclePrice() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("user__obstacleConfig", mainParam, NetworkCallbacks.GetObstaclePriceCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// DestroyObstacleForCoins sends the same uniqueID to a different call, and both share
    /// DestroyObstacleCallback.
    /// </summary>
    public static void DestroyObstacle(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        NetworkManager.AddRequest("obstacles__destroyObstacle", mainParam, NetworkCallbacks.DestroyObstacleCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The coin-paid variant. It has the same key and callback as DestroyObstacle.
    /// </summary>
    public static void DestroyObstacleForCoins(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        NetworkManager.AddRequest("obstacles__destroyObstacleForCoins", mainParam, NetworkCallbacks.DestroyObstacleCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Finishes an obstacle by uniqueID, with its own callback.
    /// </summary>
    public static void FinishObstacle(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        NetworkManager.AddRequest("obstacles__finishObstacle", mainParam, NetworkCallbacks.FinishObstacleCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// StartRuinRenovationForCoins shares both the payload and StartRuinRenovationCallback with
    /// this call.
    /// </summary>
    public static void StartRuinRenovation(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        NetworkManager.AddRequest("obstacles__renovate", mainParam, NetworkCallbacks.StartRuinRenovationCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The coin-paid start of a renovation. It differs from StartRuinRenovation only in the call
    /// name.
    /// </summary>
    public static void StartRuinRenovationForCoins(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        NetworkManager.AddRequest("obstacles__renovateForCoins", mainParam, NetworkCallbacks.StartRuinRenovationCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// FinishRuinRenovationCallback also receives the reply to InstantFinishRuin, so it handles
    /// both normal and instant completion.
    /// </summary>
    public static void FinishRuinRenovation(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        NetworkManager.AddRequest("obstacles__finishRenovation", mainParam, NetworkCallbacks.FinishRuinRenovationCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    #endregion

    #region Relations

    /// <summary>
    /// Gets the relation list.
    /// </summary>
    public static void GetRelationList() {
        // Calls relations__getCombinedList with the session id only.
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("relations__getCombinedList", mainParam, NetworkCallbacks.GetRelationListCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    /// <summary>
    /// Requests random player suggestions; no search text is sent.
    /// </summary>
    public static void GetRandomSearchSuggestion() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("relations__getRandomSuggestions", mainParam, NetworkCallbacks.GetRandomSearchSuggestionCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    /// <summary>
    /// The search text goes under the key "string", unchanged.
    /// </summary>
    public static void SearchPlayers(string playerName) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("string", playerName);
        NetworkManager.AddRequest("relations__searchPlayer", mainParam, NetworkCallbacks.SearchPlayersCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    /// <summary>
    /// The int and string overloads both put their argument under userID and share
    /// RequestFriendCallback, so the same key can carry either a numeric id or a player name.
    /// </summary>
    public static void RequestFriend(int playerID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("userID", playerID);
        NetworkManager.AddRequest("relations__requestFriend", mainParam, NetworkCallbacks.RequestFriendCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    /// <summary>
    /// A player name is sent under userID, the same key the int overload uses.
    /// </summary>
    public static void RequestFriend(string playerName) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("userID", playerName);
        NetworkManager.AddRequest("relations__requestFriend", mainParam, NetworkCallbacks.RequestFriendCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    /// <summary>
    /// Accepts the request from the given player id, sent under userID.
    /// </summary>
    public static void AcceptFriendRequest(int playerID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("userID", playerID);
        NetworkManager.AddRequest("relations__acceptRequest", mainParam, NetworkCallbacks.AcceptFriendRequestCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    /// <summary>
    /// Declines by player id, through its own call and callback.
    /// </summary>
    public static void DeclineFriendRequest(int playerID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("userID", playerID);
        NetworkManager.AddRequest("relations__declineRequest", mainParam, NetworkCallbacks.DeclineFriendRequestCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    /// <summary>
    /// The two block flags are optional. Each is added as 1 only when true and left out when false.
    /// For example, (5, true, false) sends userID 5 and requests 1, with no messages key.
    /// </summary>
    public static void CancelFriendship(int playerID, bool blockRequests, bool blockMessages) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("userID", playerID);
        if (blockRequests)
            mainParam.Add("requests", 1);
        if (blockMessages)
            mainParam.Add("messages", 1);
        NetworkManager.AddRequest("relations__cancelFriendship", mainParam, NetworkCallbacks.CancelFriendshipCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    /// <summary>
    /// Blocks by name sent under userID, with the same optional requests and messages flags as
    /// CancelFriendship.
    /// </summary>
    public static void BlockPlayer(string playerName, bool blockRequests, bool blockMessages) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("userID", playerName);
        if (blockRequests)
            mainParam.Add("requests", 1);
        if (blockMessages)
            mainParam.Add("messages", 1);
        NetworkManager.AddRequest("relations__blockPlayer", mainParam, NetworkCallbacks.BlockPlayerCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    /// <summary>
    /// Uses the same flag handling as BlockPlayer, but by player id. A false flag sends nothing for
    /// that key.
    /// </summary>
    public static void UnblockPlayer(int playerID, bool blockRequests, bool blockMessages) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("userID", playerID);
        if (blockRequests)
            mainParam.Add("requests", 1);
        if (blockMessages)
            mainParam.Add("messages", 1);
        NetworkManager.AddRequest("relations__unblockPlayer", mainParam, NetworkCallbacks.UnblockPlayerCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    /// <summary>
    /// Withdraws a sent request. It uses the same optional flag keys, and each is present only when
    /// its argument is true.
    /// </summary>
    public static void CancelFriendRequest(int playerID, bool blockRequests, bool blockMessages) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("userID", playerID);
        if (blockRequests)
            mainParam.Add("requests", 1);
        if (blockMessages)
            mainParam.Add("messages", 1);
        NetworkManager.AddRequest("relations__cancelRequest", mainParam, NetworkCallbacks.CancelFriendRequestCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    /// <summary>
    /// Buys a friend slot with only the session id.
    /// </summary>
    public static void AddFriendSlot() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("relations__buySlot", mainParam, NetworkCallbacks.AddFriendSlotCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    /// <summary>
    /// Visits the friend with the given id; the visit data comes back in VisitFriendCallback.
    /// </summary>
    public static void VisitFriend(int playerID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("userID", playerID);
        NetworkManager.AddRequest("relations__visitFriend", mainParam, NetworkCallbacks.VisitFriendCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    /// <summary>
    /// Sends only the session id; no pin or friend id is included.
    /// </summary>
    public static void ClickVisitedFriendPin() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("relations__clickPin", mainParam, NetworkCallbacks.ClickVisitedFriendPinCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    /// <summary>
    /// Loads the reward data for friend visits with the session id only.
    /// </summary>
    public static void GetFriendRewardData() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("relations__getRewardData", mainParam, NetworkCallbacks.GetFriendRewardDataCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    /// <summary>
    /// withDiamonds adds coins set to 1. Without it the key is absent, not 0.
    /// </summary>
    public static void TurnFriendRewardCard(bool withDiamonds) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        if (withDiamonds)
            mainParam.Add("coins", 1);
        NetworkManager.AddRequest("relations__open", mainParam, NetworkCallbacks.TurnFriendRewardCardCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    /// <summary>
    /// Claims the friend rewards through relations__claim, with no further data.
    /// </summary>
    public static void AcceptFriendRewards() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("relations__claim", mainParam, NetworkCallbacks.AcceptFriendRewardsCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Loads the visit log for one player id, sent under userID.
    /// </summary>
    public static void GetFriendVisitLog(int playerID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("userID", playerID);
        NetworkManager.AddRequest("relations__getVisitLog", mainParam, NetworkCallbacks.GetFriendVisitLogCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Lists the presents that can be given, with the session id only.
    /// </summary>
    public static void GetPossibleFriendPresents() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("relations__getPossiblePresents", mainParam, NetworkCallbacks.GetPossibleFriendPresentsCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Sends presentID and the target building under uniqueID. No friend id is included.
    /// </summary>
    public static void GiveFriendPresent(int buildingID, int presentID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("presentID", presentID);
        mainParam.Add("uniqueID", buildingID);
        NetworkManager.AddRequest("relations__givePresent", mainParam, NetworkCallbacks.GiveFriendPresentCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    #endregion

    #region Messages

    /// <summary>
    /// The receiver is a player name, and subject and body are sent unchanged, with no local length
    /// checks.
    /// </summary>
    public static void SendMessage(string playerName, string subject, string body) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("receiver", playerName);
        mainParam.Add("subject", subject);
        mainParam.Add("body", body);
        NetworkManager.AddRequest("messages__sendMessage", mainParam, NetworkCallbacks.SendMessageCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Loads one message by id.
    /// </summary>
    public static void LoadMessage(int messageID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("id", messageID);
        NetworkManager.AddRequest("messages__loadMessage", mainParam, NetworkCallbacks.LoadMessageCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The page number is passed through unchanged. LoadOutbox uses the same key for the other box.
    /// </summary>
    public static void LoadInbox(int page) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("page", page);
        NetworkManager.AddRequest("messages__loadInbox", mainParam, NetworkCallbacks.LoadInboxCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Loads one outbox page, with the same page key as LoadInbox.
    /// </summary>
    public static void LoadOutbox(int page) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("page", page);
        NetworkManager.AddRequest("messages__loadOutbox", mainParam, NetworkCallbacks.LoadOutboxCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Calls messages__loadDoubleBox, which has no page key, unlike the inbox and outbox calls.
    /// </summary>
    public static void LoadAllMessages() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("messages__loadDoubleBox", mainParam, NetworkCallbacks.LoadAllMessagesCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }


    /// <summary>
    /// Copies the ids into a JSON array in list order. An empty list sends an empty array, and a
    /// null list throws a NullReferenceException at ForEach before any request is queued.
    /// </summary>
    public static void DeleteMultipleMessages(System.Collections.Generic.List<int> messageIDs) {
        JsonArray idArray = new JsonArray();
        messageIDs.ForEach(obj => { idArray.Add(obj); });
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("ids", idArray);
        NetworkManager.AddRequest("messages__deleteMultiple", mainParam, NetworkCallbacks.DeleteMultipleMessagesCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    #endregion

    #region Special Offers

    /// <summary>
    /// Loads the current special offers with the session id only.
    /// </summary>
    public static void GetSpecialOffers() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("shop__getSpecialOffer", mainParam, NetworkCallbacks.GetSpecialOffersCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    /// <summary>
    /// Buys one offer by id.
    /// </summary>
    public static void BuySpecialOffer(int id) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("id", id);
        NetworkManager.AddRequest("shop__buySpecialOffer", mainParam, NetworkCallbacks.BuySpecialOfferCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    #endregion

    #region Gifts

    /// <summary>
    /// Calls user__checkGifts with the session id only.
    /// </summary>
    public static void GetGifts() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("user__checkGifts", mainParam, NetworkCallbacks.GetGiftsCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    /// <summary>
    /// Opens one gift by id.
    /// </summary>
    public static void OpenGift(int giftID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("id", giftID);
        NetworkManager.AddRequest("user__openGift", mainParam, NetworkCallbacks.OpenGiftCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    #endregion

    #region Diamonds
    /// <summary>
    /// Sends only the session id to user__afterPayment. No payment details travel with it.
    /// </summary>
    public static void HandlePayment() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("user__afterPayment", mainParam, NetworkCallbacks.HandlePaymentCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Loads the premium-to-money exchange rate. ConvertPremiumToMoney then sends only the amount,
    /// not the rate.
    /// </summary>
    public static void GetPremiumExchangeRate() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("user__getExchangeRate", mainParam, NetworkCallbacks.GetPremiumExchangeRateCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The premium amount goes under amount, unchanged, to user__exchangeCoins.
    /// </summary>
    public static void ConvertPremiumToMoney(int premium) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("amount", premium);
        NetworkManager.AddRequest("user__exchangeCoins", mainParam, NetworkCallbacks.ConvertPremiumToMoneyCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// productionID is sent under productID, not productionID. InstantFinishProduction uses the
    /// same key, and the collect and abort calls use productionID instead.
    /// </summary>
    public static void GetInstantFinishCostForProduction(int buildingID, int productionID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        mainParam.Add("productID", productionID);
        NetworkManager.AddRequest("production__getInstantCost", mainParam, NetworkCallbacks.GetInstantFinishCostForProductionCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Uses the same uniqueID and productID keys as its cost lookup.
    /// </summary>
    public static void InstantFinishProduction(int buildingID, int productionID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        mainParam.Add("productID", productionID);
        NetworkManager.AddRequest("production__instantProduction", mainParam, NetworkCallbacks.InstantFinishProductionCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The productionID argument is sent under id here, matching InstantFinishField.
    /// </summary>
    public static void GetInstantFinishCostForField(int buildingID, int productionID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        mainParam.Add("id", productionID);
        NetworkManager.AddRequest("production__growthPrice", mainParam, NetworkCallbacks.GetInstantFinishCostForFieldCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The instant field finish is production__giantGrowth, with uniqueID and id.
    /// </summary>
    public static void InstantFinishField(int buildingID, int productionID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        mainParam.Add("id", productionID);
        NetworkManager.AddRequest("production__giantGrowth", mainParam, NetworkCallbacks.InstantFinishFieldCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Animal production keeps the key productionID, unlike the factory cost call, and calls
    /// production__getMakefatCost.
    /// </summary>
    public static void GetInstantFinishCostForAnimalProduction(int buildingID, int productionID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        mainParam.Add("productionID", productionID);
        NetworkManager.AddRequest("production__getMakefatCost", mainParam, NetworkCallbacks.GetInstantFinishCostForAnimalProductionCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Same keys as the animal cost lookup, sent to production__makeFat.
    /// </summary>
    public static void InstantFinishAnimalProduction(int buildingID, int productionID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        mainParam.Add("productionID", productionID);
        NetworkManager.AddRequest("production__makeFat", mainParam, NetworkCallbacks.InstantFinishAnimalProductionCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The obstacle cooldown price is looked up by uniqueID.
    /// </summary>
    public static void GetInstantFinishCostForObstacle(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        NetworkManager.AddRequest("obstacles__getCooldownPrice", mainParam, NetworkCallbacks.GetInstantFinishCostForObstacleCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Skips the obstacle cooldown by uniqueID; the result is handled in
    /// InstantFinishObstacleCallback.
    /// </summary>
    public static void InstantFinishObstacle(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        NetworkManager.AddRequest("obstacles__skipCooldown", mainParam, NetworkCallbacks.InstantFinishObstacleCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The ruin skip price is looked up by uniqueID.
    /// </summary>
    public static void GetInstantFinishCostForRuin(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        NetworkManager.AddRequest("obstacles__renovationSkipPrice", mainParam, NetworkCallbacks.GetInstantFinishCostForRuinCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The reply goes to FinishRuinRenovationCallback, the same handler as a normal renovation
    /// finish, not to a separate instant callback.
    /// </summary>
    public static void InstantFinishRuin(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        NetworkManager.AddRequest("obstacles__renovationSkip", mainParam, NetworkCallbacks.FinishRuinRenovationCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The tree skip price is looked up by uniqueID.
    /// </summary>
    public static void GetInstantFinishCostForTree(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        NetworkManager.AddRequest("production__getSkipTreePrice", mainParam, NetworkCallbacks.GetInstantFinishCostForTreeCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Skips a tree's cooldown by uniqueID through production__skipTreeCooldown.
    /// </summary>
    public static void InstantFinishTree(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        NetworkManager.AddRequest("production__skipTreeCooldown", mainParam, NetworkCallbacks.InstantFinishTreeCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Calls relations__clickAllPins with only the session id, the bulk counterpart of
    /// ClickVisitedFriendPin.
    /// </summary>
    public static void InstantFinishAllVisits() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("relations__clickAllPins", mainParam, NetworkCallbacks.InstantFinishAllVisitsCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    #endregion

    #region Wildlife

    /// <summary>
    /// Loads the pet status with the session id only.
    /// </summary>
    public static void GetPetStatus() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("wildlife__petStatus", mainParam, NetworkCallbacks.GetPetStatusCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Cat and dog wake-ups send the same id key to different calls and callbacks.
    /// </summary>
    public static void WakeUpPetCat(int id) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("id", id);
        NetworkManager.AddRequest("wildlife__wakeUpKitten", mainParam, NetworkCallbacks.WakeUpPetCatCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The dog counterpart of WakeUpPetCat.
    /// </summary>
    public static void WakeUpPetDog(int id) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("id", id);
        NetworkManager.AddRequest("wildlife__wakeUpDog", mainParam, NetworkCallbacks.WakeUpPetDogCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Sends the pet type string, the pet id and the new name, all unchanged.
    /// </summary>
    public static void RenamePet(string petType, int petID, string newName) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("type", petType);
        mainParam.Add("petID", petID);
        mainParam.Add("name", newName);
        NetworkManager.AddRequest("wildlife__renamePet", mainParam, NetworkCallbacks.RenamePetCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    #region Quests
    /// <summary>
    /// Loads the current wildlife quest.
    /// </summary>
    public static void GetWildlifeQuest() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("wildlife__getQuest", mainParam, NetworkCallbacks.GetWildlifeQuestCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Cat and dog quest starts share StartPetWildlifeQuestCallback, so that callback serves both.
    /// </summary>
    public static void StartCatWildlifeQuest() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("wildlife__startCatQuest", mainParam, NetworkCallbacks.StartPetWildlifeQuestCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The dog counterpart of StartCatWildlifeQuest, with the same callback.
    /// </summary>
    public static void StartDogWildlifeQuest() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("wildlife__startDogQuest", mainParam, NetworkCallbacks.StartPetWildlifeQuestCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// choice is "keep" or "reward". name is added only when keep is true, so with reward any name
    /// argument is ignored.
    /// </summary>
    public static void FinishCatWildlifeQuest(bool keep, string name = "") {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("choice", keep ? "keep" : "reward");
        if (keep)
            mainParam.Add("name", name);
        NetworkManager.AddRequest("wildlife__finishCatQuest", mainParam, NetworkCallbacks.FinishCatWildlifeQuestCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Applies the same keep-or-reward rule as the cat version, for the dog quest.
    /// </summary>
    public static void FinishDogWildlifeQuest(bool keep, string name = "") {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("choice", keep ? "keep" : "reward");
        if (keep)
            mainParam.Add("name", name);
        NetworkManager.AddRequest("wildlife__finishDogQuest", mainParam, NetworkCallbacks.FinishDogWildlifeQuestCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The deer quest start has its own callback, unlike the shared one for cat and dog.
    /// </summary>
    public static void StartDeerWildlifeQuest() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("wildlife__startDeerQuest", mainParam, NetworkCallbacks.StartDeerWildlifeQuestCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Finishes the deer quest with only the session id; no choice is sent.
    /// </summary>
    public static void FinishDeerWildlifeQuest() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("wildlife__finishDeerQuest", mainParam, NetworkCallbacks.FinishDeerWildlifeQuestCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Aborts the deer quest with only the session id.
    /// </summary>
    public static void AbortDeerWildlifeQuest() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("wildlife__abortDeerQuest", mainParam, NetworkCallbacks.AbortDeerWildlifeQuestCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// withPremium adds coins set to 1. When false, the key is left out.
    /// </summary>
    public static void FeedDeer(bool withPremium) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        if (withPremium)
            mainParam.Add("coins", 1);
        NetworkManager.AddRequest("wildlife__feedDeer", mainParam, NetworkCallbacks.FeedDeerCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    #endregion

    #endregion

    #region DailyLogin

    /// <summary>
    /// Loads the daily login bonus state.
    /// </summary>
    public static void LoadDailyLoginBonus() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("user__loadDailyLoginBonus", mainParam, NetworkCallbacks.LoadDailyLoginBonusCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Claims today's bonus with only the session id.
    /// </summary>
    public static void ClaimDailyLoginBonus() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("user__claimDailyLoginBonus", mainParam, NetworkCallbacks.ClaimDailyLoginBonusCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    #endregion

    #region Marketplace

    /// <summary>
    /// Loads the marketplace info for the stand identified by uniqueID.
    /// </summary>
    public static void GetMarketplaceOverview(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        NetworkManager.AddRequest("marketstand__getMarketInfo", mainParam, NetworkCallbacks.GetMarketplaceOverviewCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The stand message is sent unchanged.
    /// </summary>
    public static void SetMarketplaceMessage(int buildingID, string message) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        mainParam.Add("message", message);
        NetworkManager.AddRequest("marketstand__setMessage", mainParam, NetworkCallbacks.SetMarketplaceMessageCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Sends item, amount, price and slot for one offer. The values are not checked locally, so the
    /// server alone decides validity.
    /// </summary>
    public static void InsertMarketplaceItem(int buildingID, int itemID, int itemAmount, int itemPrice, int slotID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        mainParam.Add("itemID", itemID);
        mainParam.Add("amount", itemAmount);
        mainParam.Add("price", itemPrice);
        mainParam.Add("slot", slotID);
        NetworkManager.AddRequest("marketstand__insertItem", mainParam, NetworkCallbacks.InsertMarketplaceItemCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Clears one slot by index, without needing to send the item.
    /// </summary>
    public static void RemoveMarketplaceItem(int buildingID, int slotID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        mainParam.Add("slot", slotID);
        NetworkManager.AddRequest("marketstand__removeItem", mainParam, NetworkCallbacks.RemoveMarketplaceItemCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Buys a new slot; no slot index is sent.
    /// </summary>
    public static void BuyMarketplaceSlot(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        NetworkManager.AddRequest("marketstand__buyMarketSlot", mainParam, NetworkCallbacks.BuyMarketplaceSlotCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// UpgradeMarketplaceSlotForCoins shares both the payload and UpgradeMarketplaceSlotCallback
    /// with this call.
    /// </summary>
    public static void UpgradeMarketplaceSlot(int buildingID, int slotID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        mainParam.Add("slot", slotID);
        NetworkManager.AddRequest("marketstand__upgradeSlot", mainParam, NetworkCallbacks.UpgradeMarketplaceSlotCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The coin-paid slot upgrade. It differs from the regular upgrade only in the call name.
    /// </summary>
    public static void UpgradeMarketplaceSlotForCoins(int buildingID, int slotID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        mainParam.Add("slot", slotID);
        NetworkManager.AddRequest("marketstand__upgradeSlotForCoins", mainParam, NetworkCallbacks.UpgradeMarketplaceSlotCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// A friend's stand is addressed by uniqueID through the relations group.
    /// </summary>
    public static void GetFriendFarmMarketplaceInfos(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        NetworkManager.AddRequest("relations__getMarketInfos", mainParam, NetworkCallbacks.GetFriendFarmMarketplaceInfosCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// The item id goes under item here, not itemID as in InsertMarketplaceItem. Amount and price
    /// are sent back as given.
    /// </summary>
    public static void BuyFriendFarmMarketplaceOffer(int buildingID, int slotID, int itemID, int itemAmount, int price) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        mainParam.Add("slot", slotID);
        mainParam.Add("item", itemID);
        mainParam.Add("amount", itemAmount);
        mainParam.Add("price", price);
        NetworkManager.AddRequest("relations__buyMarketOffer", mainParam, NetworkCallbacks.BuyFriendFarmMarketplaceOfferCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Collects the earnings for the stand identified by uniqueID.
    /// </summary>
    public static void ReceiveMarketplaceMoney(int buildingID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("uniqueID", buildingID);
        NetworkManager.AddRequest("marketstand__receiveMoney", mainParam, NetworkCallbacks.ReceiveMarketplaceMoneyCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    #endregion

    #region Events

    /// <summary>
    /// Loads information about running events.
    /// </summary>
    public static void GetEvents() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("event__getRunningEventsInformation", mainParam, NetworkCallbacks.GetEventsCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Uses the Nothing cancel-check mode, unlike the other event calls. Each point increase is
    /// passed to NetworkManager with that mode.
    /// </summary>
    public static void IncreaseCollectEvent(int eventID, int amount) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("eventID", eventID);
        mainParam.Add("amount", amount);
        NetworkManager.AddRequest("event__increasePoints", mainParam, NetworkCallbacks.IncreaseCollectEventCallback, NetworkManager.RequestCancelCheckTypes.Nothing);
    }

    /// <summary>
    /// Claims the rewards for one event, keyed by eventID.
    /// </summary>
    public static void GetEventRewards(int eventID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("eventID", eventID);
        NetworkManager.AddRequest("event__receiveRewards", mainParam, NetworkCallbacks.GetEventRewardsCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    #endregion

    #region Highscore

    /// <summary>
    /// Both overloads share GetHighscoreCallback. This one pages through the list, while the name
    /// overload calls highscore__findPlayer.
    /// </summary>
    public static void GetHighscore(string type, int pageNumber) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("type", type);
        mainParam.Add("page", pageNumber);
        NetworkManager.AddRequest("highscore__getHighscore", mainParam, NetworkCallbacks.GetHighscoreCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Looks up a player by name in the given highscore type.
    /// </summary>
    public static void GetHighscore(string type, string playerName) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("type", type);
        mainParam.Add("name", playerName);
        NetworkManager.AddRequest("highscore__findPlayer", mainParam, NetworkCallbacks.GetHighscoreCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    #endregion

    #region Achievements

    /// <summary>
    /// Loads the achievements with the session id only.
    /// </summary>
    public static void GetAchievements() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("user__getAchievements", mainParam, NetworkCallbacks.GetAchievementsCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }
    #endregion

    #region Settings
    /// <summary>
    /// The boolean is sent as 1 or 0 under status, and the key is always present, unlike the
    /// optional flags in the relation calls.
    /// </summary>
    public static void BlockFriendList(bool block) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("status", block ? 1 : 0);
        NetworkManager.AddRequest("relations__friendlistBlock", mainParam, NetworkCallbacks.BlockFriendListCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    /// <summary>
    /// Uses the same 1-or-0 status encoding as BlockFriendList.
    /// </summary>
    public static void BlockMessages(bool block) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        mainParam.Add("status", block ? 1 : 0);
        NetworkManager.AddRequest("relations__messageBlock", mainParam, NetworkCallbacks.BlockMessagesCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    #endregion
    #region News

    /// <summary>
    /// No ssid is sent, and the call passes the Precise cancel-check mode.
    /// </summary>
    public static void GetNews(int newsID) {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("id", newsID);
        NetworkManager.AddRequest("user__getNews", mainParam, NetworkCallbacks.GetNewsCallback, NetworkManager.RequestCancelCheckTypes.Precise);
    }

    #endregion

    #region Support

    /// <summary>
    /// Requests the support link with the session id only.
    /// </summary>
    public static void GetSupportlink() {
        var mainParam = new JsonParser.JsonTable();
        mainParam.Add("ssid", GameManager.TestuserID);
        NetworkManager.AddRequest("user__getSupportLink", mainParam, NetworkCallbacks.GetSupportlinkCallback, NetworkManager.RequestCancelCheckTypes.Similar);
    }

    #endregion

}
