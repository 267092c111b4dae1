/*
 * Runs the game session as a single scene object whose static methods all act through the instance
 * stored in Awake. On scene start it either logs in from credentials kept in PlayerPrefs or, when
 * player data survived a scene reload, goes straight to Initialize, which queues the farm requests
 * and hides the loading screen through FinishedLoading once they are done. The static gameState
 * records which menu is open. Most Open…Menu methods close the previous window through
 * CloseOpenWindow, turn off world clicks, open their GUI and only then record the new state;
 * CloseOpenWindow undoes this and returns to Overview. InputManager events drive raycasts for
 * selecting, highlighting on press and dragging buildings in build mode, while money, coins and
 * experience changes are written to Player and mirrored to the player data display.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using RiverTools;

/// <summary>
/// Central GameManager.
///
/// Every call to change the whole game state or an object of other classes should be initiated
/// through here.
/// </summary>
public class GameManager : MonoBehaviour
{
    #region Public Structs, Enums

    /// <summary>
    /// Data container of important information about the player.
    /// </summary>
    [System.Serializable]
    public class PlayerData
    {
        public string Name;
        public int ID;
        public int Money;
        public int Coins;
        public int Level;
        public int Experience;
        /// <summary>
        /// AddExperience replaces ExperienceCurrentLevel and ExperienceNextLevel only when the
        /// level number changes, while Experience is increased on every call.
        /// </summary>
        public int ExperienceCurrentLevel;
        public int ExperienceNextLevel;
        public int Avatar;
        public bool HasFirstPayment;
    }

    /// <summary>
    /// CloseOpenWindow switches on this value to decide which GUI to close and what selection state
    /// to reset. Overview has no case there and is the resting state with the action bar (or the
    /// friend bar) shown.
    /// </summary>
    public enum GameState
    {
        Overview,
        Shop,
        Relations,
        Build,
        Production,
        Trading,
        WholesaleCustomer,
        Obstacle,
        Storage,
        Search,
        Message,
        Extension,
        StoryQuest,
        Task,
        SkipTaskCooldown,
        Profile,
        Tree,
        Error,
    }

    #endregion

    #region Public Definitions

    public static string ClientVersion { get { return "1.3.3"; } }
    public static string ServerVersion { get { return "0.39.0"; } }

    /// <summary>
    /// Holds the ssid from the last LoginCallback; Update requests the periodic status update only
    /// while this is neither null nor empty.
    /// </summary>
    public static string TestuserID;
    /// <summary>
    /// Non-null while a friend's farm is shown. Being static, it survives Application.LoadLevel, so
    /// VisitFriendFarmRequest and GoBackToOwnFarm set it before the reload and Initialize reads it
    /// afterwards to choose which data to request.
    /// </summary>
    public static int? ActualVisitedFriendID { get; private set; }
    /// <summary>
    /// Static, so it survives scene reloads; Start treats null as a fresh launch that needs Login,
    /// and ChangeAccount sets it to null to force a new login after reloading.
    /// </summary>
    public static GameManager.PlayerData Player;
    /// <summary>
    /// Set from LoginCallback; when true, Initialize and OnApplicationPause use the combined
    /// InitializeFarm and RefreshGameState requests instead of the long list of separate requests.
    /// </summary>
    public static bool GroupRequests { get; private set; }
    /// <summary>
    /// Origin for flying money, coin and experience displays. BuildingClick sets it and
    /// CloseOpenWindow clears it; when null, CameraFrontObject is used instead.
    /// </summary>
    public static Transform LastSelectedTransform { get; set; }
    public static GameState ActualGameState { get { return gameState; } }
    public static Building SelectedBuilding { get { return instance.selectedBuilding; } }
    /// <summary>
    /// True from StartLoading until FinishedLoading has run.
    /// </summary>
    public static bool IsInLoadingScreen { get; private set; }
    public static Transform CameraFrontObject { get { return instance.cameraFrontObject; } }

    /// <summary>
    /// Searched by exact type in GetGUIElement; any GUI type opened or closed here must be in this
    /// list, and Initialize closes every entry.
    /// </summary>
    public List<GUIBase> GUIElements;
    public GUIPlayerData GUIElementPlayerData;
    /// <summary>
    /// Overlay shown by most menus; each opening resets and replays its tween, and CloseOpenWindow
    /// or SetClickBlock deactivate it.
    /// </summary>
    public UITweener GUIClickBlock;
    public UIObjectInfoDisplay ItemDisplay;
    /// <summary>
    /// Used both when zooming to a selected building and when moving the camera back to its stored
    /// position.
    /// </summary>
    public float CameraMoveToBuildingSpeed;

    #endregion

    #region Private Definitions

    [SerializeField]
    private Transform cameraFrontObject;
    [SerializeField]
    private List<AudioSource> ambientAudioSources;
    [SerializeField]
    private AudioClip soundButtonClick;
    [SerializeField]
    private GUILoading loadingScreen;
    [SerializeField]
    private UISprite clickBlockWaitForNetworkRequest;

    /// <summary>
    /// Assigned in Awake; every static member that touches instance fields needs this to be set.
    /// </summary>
    private static GameManager instance = null;
    /// <summary>
    /// Static like Player, so its value outlives a scene reload; the friend-visit methods reset it
    /// to Overview before reloading.
    /// </summary>
    private static GameState gameState = GameState.Overview;
    private Building selectedBuilding = null;

    /// <summary>
    /// Game objects whose hierarchies Press moved to the HighlightedBuilding layer; Release moves
    /// them back and empties the list.
    /// </summary>
    private List<GameObject> highlightedObjects = new List<GameObject>();
    /// <summary>
    /// clickActive and moveActive record whether the handlers are subscribed, so SetClickActive and
    /// SetMoveActive add or remove each handler at most once.
    /// </summary>
    private bool clickActive = false;
    private bool moveActive = false;
    /// <summary>
    /// True between a Move that started on the selected building and the following Release.
    /// </summary>
    private bool isDragging = false;

    /// <summary>
    /// Last pause state seen by OnApplicationPause, so that refresh and flush happen only when the
    /// state actually changes.
    /// </summary>
    private bool applicationInactive = false;
    /// <summary>
    /// Seconds until the next periodic work in Update; starting at 300 puts the first run five
    /// minutes after the scene starts.
    /// </summary>
    private float userUpdateTimer = 300f;

    #endregion

    #region Unity Callbacks

    /// <summary>
    /// Awake runs before any Start, so instance is available to other objects' Start methods in the
    /// same scene.
    /// </summary>
    private void Awake()
    {
        // After Application.LoadLevel the new scene's GameManager overwrites this, so static calls
        // move to the new object.
        instance = this;

        // Avoids playing probably a sound before the loaded game is completely initialized
        AudioListener.pause = true;
    }

    /// <summary>
    /// The loading screen is opened before any request is sent, and FinishedLoading closes it when
    /// the queued requests have finished.
    /// </summary>
    private void Start()
    {
        // Login or initialize the loaded game
        StartLoading();

        // Player is null on a first launch or after ChangeAccount; after a friend visit or return
        // the scene is reloaded with Player kept, so login is skipped and only Initialize runs.
        if (Player == null)
        {
            NetworkManager.IsDevServer = false;
            Login();
        }
        else
        {
            Initialize();
        }

        // A value of -1 lets the platform use its default frame rate.
        Application.targetFrameRate = -1;
    }

    #endregion

    #region Login

    /// <summary>
    /// Picks the login credentials in priority order: stored username plus password, then a stored
    /// SSID, then the device's unique identifier. The translation request is sent first, keyed by
    /// the system language name.
    /// </summary>
    public static void Login()
    {
        NetworkRequests.GetTranslation(Application.systemLanguage.ToString());

        // Both keys must exist; ChangeAccount() deletes both, which makes the next login fall
        // through to the SSID branch or the device identifier.
        if (PlayerPrefs.HasKey("username") && PlayerPrefs.HasKey("userpassword"))
        {
            NetworkRequests.Login(PlayerPrefs.GetString("username"), PlayerPrefs.GetString("userpassword"));
        }
        else if (PlayerPrefs.HasKey("SSID"))
        {
            NetworkRequests.Login(PlayerPrefs.GetString("SSID"));
        }
        else
        {
            NetworkRequests.Login(SystemInfo.deviceUniqueIdentifier);
        }
    }

    /// <summary>
    /// Any non-empty ssid is treated as a successful login; otherwise the account change window
    /// opens with a failure popup. groupRequests defaults to false, which selects the separate
    /// requests in Initialize.
    /// </summary>
    public static void LoginCallback(string ssid, bool differentDevice, bool groupRequests = false)
    {
        GroupRequests = groupRequests;
        TestuserID = ssid;

        if (ssid != string.Empty)
        {
            // If the player logs in by SSID, not username and password, the SSID has to be persistent (e.g. on iPod Touch 4 this wouldn't be the case)
            // But if the player logs back with username and password from a different device, we don't want to overwrite the PlayerPrefs key.
            if (!differentDevice && PlayerPrefs.GetString("SSID") != ssid)
            {
                // Stored so that a later launch without username and password takes the SSID
                // branch in Login; the comparison avoids rewriting and saving an unchanged value.
                PlayerPrefs.SetString("SSID", ssid);
                PlayerPrefs.Save();
            }

            // Request extension data
            NetworkRequests.InitializeGame();

            // Request shop data
            NetworkRequests.GetShopInventory();

            // InitializeGame and GetShopInventory are queued before Initialize registers its wait
            // for outstanding requests.
            Initialize();
        }
        else
        {
            // GetGUIElement returns null when the type is missing, so GUIChangeAccount must be in
            // GUIElements for this call to work.
            GetGUIElement(typeof(GUIChangeAccount)).Open();

            PopupManager.NewPopup(TranslationManager.GetTranslation("popup_changeAccount_failure"), TranslationManager.GetTranslation("Okay"));
        }
    }

    /// <summary>
    /// Initializes the play level, using the singleton GameManager. The same specified
    /// configuration will be loaded for all players.
    /// </summary>
    public static void Initialize()
    {
        // On the own farm either the combined requests or the full set of separate requests are
        // sent; on a friend's farm only the profile and the friend's farm are requested.
        if (!ActualVisitedFriendID.HasValue)
        {
            if (GroupRequests)
            {
                // Huge data package with all information about own farm or friend farm
                NetworkRequests.InitializeFarm();

                // Refresh fields etc.
                NetworkRequests.RefreshGameState();
            }
            else
            {
                // Request user profile
                NetworkRequests.GetUserProfile();

                // Request extension configuration
                NetworkRequests.GetExtensionConfiguration();

                // Request building data
                NetworkRequests.GetFarmBuildings();

                // Request overview of the farm
                NetworkRequests.GetFarmOverview();

                // Request user items
                NetworkRequests.GetItems();

                // Request current task
                NetworkRequests.GetCurrentTask();

                // Request trucks
                NetworkRequests.GetTrucks();

                // Request customer
                NetworkRequests.GetCustomers();

                // Request wholesale customer
                NetworkRequests.GetWholesaleCustomer();

                // Request special offers
                NetworkRequests.GetSpecialOffers();

                // Request gifts
                NetworkRequests.GetGifts();

                // Request story quests
                NetworkRequests.GetStoryQuestOverview();

                // Request wildlife quest
                NetworkRequests.GetWildlifeQuest();
            }

            // Recall user Update after 5 minutes
            NetworkRequests.GetUserStatusUpdate(true);
        }
        else
        {
            // Request user profile
            NetworkRequests.GetUserProfile();

            // Visit friend farm
            NetworkRequests.VisitFriend(ActualVisitedFriendID.Value);
        }

        // Wait for all AsyncHTTPRequests are ready and call Finished Loading
        NetworkManager.AddWaitForRequests(new EventDelegate(instance, "FinishedLoading"));

        // Closes all open windows just to be sure
        foreach (var element in instance.GUIElements)
        {
            // Closes every registered GUI element without touching gameState; reloads are preceded
            // by CloseOpenWindow or a reset to Overview, so the state and the visible GUI agree
            // again.
            element.Close();
        }

        // Opens Action Bar
        if (!ActualVisitedFriendID.HasValue)
        {
            // Own farm shows the action bar and the regular player data display; on a friend's
            // farm the player data display is set to show nothing, and CloseOpenWindow later opens
            // the friend bar instead.
            GetGUIElement(typeof(GUIActionBar)).Open();

            instance.GUIElementPlayerData.SetDisplayMode(GUIPlayerData.DisplayMode.Regular);
        }
        else
        {
            instance.GUIElementPlayerData.SetDisplayMode(GUIPlayerData.DisplayMode.Nothing);
        }

        // Switches camera movement key input on
        CameraController.SetActive(true);

        // Switches click key input on
        instance.SetClickActive(true);

        // Adds release listener
        InputManager.Release += instance.Release;

        // Manually sets audio sources
        AudioManager.AmbientAudioSources = instance.ambientAudioSources;

        UIDebug.Log("\nYou are now in \"slow internet connection mode\"!");
    }

    /// <summary>
    /// Order matters: CloseOpenWindow runs while gameState still names the open menu, then the
    /// state is reset, the friend ID stored and the scene reloaded. Start then finds Player set and
    /// calls Initialize, which reads the stored ID.
    /// </summary>
    public static void VisitFriendFarmRequest(int playerID)
    {
        CloseOpenWindow();

        instance.loadingScreen.Restart();

        // Reset game state variable, so we can really go back to overview mode
        gameState = GameState.Overview;
        // Must be set before LoadLevel, because Initialize in the reloaded scene decides between
        // own and friend farm from this value.
        ActualVisitedFriendID = playerID;

        Application.LoadLevel("Game");
    }

    /// <summary>
    /// Clearing the friend ID makes Initialize in the reloaded scene request the own farm data
    /// again.
    /// </summary>
    public static void GoBackToOwnFarm()
    {
        CloseOpenWindow();

        instance.loadingScreen.Restart();

        // Reset game state variable, so we can really go back to overview mode
        gameState = GameState.Overview;
        ActualVisitedFriendID = null;

        Application.LoadLevel("Game");
    }

    #endregion

    #region Loading

    /// <summary>
    /// Paired with FinishedLoading; IsInLoadingScreen stays true in between.
    /// </summary>
    private void StartLoading()
    {
        loadingScreen.Open();

        IsInLoadingScreen = true;
    }

    /// <summary>
    /// Private, and registered in Initialize by its name string through an EventDelegate, so
    /// renaming it breaks that callback. It starts the dependent managers, spawns animals and
    /// starts the tutorial before fading the loading screen, then unpauses audio paused in Awake.
    /// </summary>
    private void FinishedLoading()
    {
        MobileAppTrackingManager.Initialize();
        SupersonicManager.Initialize();
        BuildingManager.ExecuteLateStart();

        AmbientAnimalManager.SpawnAnimals();
        TutorialManager.StartTutorial();

        // Fade out the loading screen and it's background
        loadingScreen.FinishLoading();

        IsInLoadingScreen = false;

        AudioListener.pause = false;

        // Friend visits additionally initialize VisitFriendManager and refresh the special offers
        // display.
        if (ActualVisitedFriendID.HasValue)
        {
            VisitFriendManager.Initialize();

            UpdateSpecialOffersDisplay();
        }
    }

    #endregion

    #region Change Password

    /// <summary>
    /// Request for changing the password of the current player.
    /// </summary>
    /// <param name="newPassword">The new password for the player.</param>
    public static void ChangePasswordRequest(string newPassword)
    {
        // Calls ChangePasswordCallback() when the request is done
        NetworkRequests.ChangePassword(newPassword);
    }

    /// <summary>
    /// This method is called when the ChangePasswordRequest(string) is done.
    /// </summary>
    /// <param name="success">Indicates if the change was successful or not.</param>
    /// <param name="newPassword">The new password of the player.</param>
    public static void ChangePasswordCallback(bool success, string newPassword)
    {
        // On success the new password replaces the %%VARIABLE%% placeholder in the translated
        // success text.
        if (success)
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("popup_changePW_success").Replace("%%VARIABLE%%", newPassword), TranslationManager.GetTranslation("Okay"));

            // The password is stored only for accounts that log in by username; SSID and device
            // logins keep no stored password.
            if (PlayerPrefs.HasKey("username"))
            {
                PlayerPrefs.SetString("userpassword", newPassword);
            }
        }
        else
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("popup_changePW_failure"), TranslationManager.GetTranslation("Okay"));
        }
    }

    #endregion

    #region Change Account

    /// <summary>
    /// Use this for switching to a different account on a device.
    /// </summary>
    public static void ChangeAccount()
    {
        // Clearing Player makes Start call Login after the reload, and deleting both keys makes
        // Login use the stored SSID or the device identifier.
        Player = null;

        PlayerPrefs.DeleteKey("username");
        PlayerPrefs.DeleteKey("userpassword");
        PlayerPrefs.Save();

        GetGUIElement(typeof(GUIChangeAccount)).Close();

        // Runs before the reload so the static gameState is back to Overview in the new scene.
        CloseOpenWindow();

        Application.LoadLevel("Game");
    }

    /// <summary>
    /// Use this for switching to a different account on a device.
    /// </summary>
    public static void ChangeAccount(string name, string password)
    {
        // Stored username and password take priority in Login, so the reloaded scene logs in with
        // exactly these values.
        Player = null;

        PlayerPrefs.SetString("username", name);
        PlayerPrefs.SetString("userpassword", password);
        PlayerPrefs.Save();

        GetGUIElement(typeof(GUIChangeAccount)).Close();

        CloseOpenWindow();

        Application.LoadLevel("Game");
    }

    #endregion

    #region Set Account Name

    /// <summary>
    /// If neither credential key exists, the name is kept under deviceAccountName; otherwise it
    /// overwrites the stored username. Each branch writes only when the value differs, and neither
    /// calls PlayerPrefs.Save.
    /// </summary>
    public static void SetDeviceAccountName(string name)
    {
        if (PlayerPrefs.HasKey("username") == false && PlayerPrefs.HasKey("userpassword") == false)
        {
            // Account name saved on the device
            if (PlayerPrefs.GetString("deviceAccountName", string.Empty) != name)
                PlayerPrefs.SetString("deviceAccountName", name);
        }
        else
        {
            // Account name taken from server
            if (PlayerPrefs.GetString("username", string.Empty) != name)
                PlayerPrefs.SetString("username", name);
        }
    }

    #endregion

    #region On Screen Events

    /// <summary>
    /// Subscribes Click and Press only on a false-to-true change and unsubscribes only on
    /// true-to-false, so repeated calls with the same state never register a handler twice.
    /// </summary>
    private void SetClickActive(bool state)
    {
        if (state)
        {
            if (!clickActive)
            {
                InputManager.Click += Click;
                InputManager.Press += Press;
            }
        }
        else
        {
            if (clickActive)
            {
                InputManager.Click -= Click;
                InputManager.Press -= Press;
            }
        }

        clickActive = state;
    }

    /// <summary>
    /// Same guard pattern for Move, which is subscribed only while build mode is open.
    /// </summary>
    private void SetMoveActive(bool state)
    {
        if (state)
        {
            if (!moveActive)
                InputManager.Move += Move;
        }
        else
        {
            if (moveActive)
                InputManager.Move -= Move;
        }

        moveActive = state;
    }

    /// <summary>
    /// Acts only when the pointer is not over a UI element, the camera is not moving and the own
    /// farm is shown.
    /// </summary>
    private void Click(Vector3 pos)
    {
        if (UICamera.hoveredObject == null)
        {
            if (CameraController.IsInAction == false)
            {
                if (ActualVisitedFriendID.HasValue == false)
                {
                    // Both layers are included because a pressed building has been moved to
                    // HighlightedBuilding by Press before the click arrives. With Building on
                    // layer 8 and HighlightedBuilding on 9, the mask is 256 | 512 = 768.
                    int layerMask = (1 << LayerMask.NameToLayer("Building") | (1 << LayerMask.NameToLayer("HighlightedBuilding")));

                    RaycastHit hitInfo;
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(pos), out hitInfo, Mathf.Infinity, layerMask))
                    {
                        // In build mode only BuildingMoveable components can be selected.
                        // Otherwise the components are tested in the order Building, Extension,
                        // TruckDisplay, AmbientAnimal, the first match wins, and the button sound
                        // plays before its action.
                        if (gameState == GameState.Build)
                        {
                            BuildingMoveable building = hitInfo.collider.GetComponent<BuildingMoveable>();
                            if (building != null)
                                BuildModeSelect(building);
                        }
                        else
                        {
                            Building building = hitInfo.collider.GetComponent<Building>();
                            if (building != null)
                            {
                                PlayButtonSound();

                                building.Action(false);
                            }
                            else if (hitInfo.collider.GetComponent<Extension>() != null)
                            {
                                PlayButtonSound();

                                ExtensionClick(hitInfo.collider.GetComponent<Extension>());
                            }
                            else if (hitInfo.collider.GetComponent<TruckDisplay>() != null)
                            {
                                PlayButtonSound();

                                hitInfo.collider.GetComponent<TruckDisplay>().OnClick();
                            }
                            else if (hitInfo.collider.GetComponent<AmbientAnimal>() != null)
                            {
                                PlayButtonSound();

                                hitInfo.collider.GetComponent<AmbientAnimal>().Action();
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only in Overview: the hit collider's object is remembered once and its whole hierarchy moved
    /// to HighlightedBuilding until Release.
    /// </summary>
    private void Press(Vector3 pos)
    {
        if (gameState == GameState.Overview && UICamera.hoveredObject == null)
        {
            if (CameraController.IsInAction == false)
            {
                if (ActualVisitedFriendID.HasValue == false)
                {
                    int layerMask = (1 << LayerMask.NameToLayer("Building") | (1 << LayerMask.NameToLayer("HighlightedBuilding")));

                    RaycastHit hitInfo;
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(pos), out hitInfo, Mathf.Infinity, layerMask))
                    {
                        if (!highlightedObjects.Contains(hitInfo.collider.gameObject))
                        {
                            highlightedObjects.Add(hitInfo.collider.gameObject);
                            ChangeLayerOfChildren(hitInfo.collider.transform, "HighlightedBuilding");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Before a drag starts, only the SelectedBuilding layer is hit, and dragging begins only on
    /// the building already selected, with camera input turned off so the gesture does not pan.
    /// During a drag the floor point under the pointer is floored to whole grid cells.
    /// </summary>
    private void Move(Vector3 pos)
    {
        if (CameraController.IsInAction == false && UICamera.hoveredObject == null)
        {
            if (!isDragging)
            {
                int layerMask = 1 << LayerMask.NameToLayer("SelectedBuilding");

                RaycastHit hitInfo;
                if (Physics.Raycast(Camera.main.ScreenPointToRay(pos), out hitInfo, Mathf.Infinity, layerMask))
                {
                    Building selected = hitInfo.collider.GetComponent<Building>();
                    if (selected == selectedBuilding)
                    {
                        isDragging = true;
                        CameraController.SetActive(false);
                    }
                }
            }
            else
            {
                int layerMask = 1 << LayerMask.NameToLayer("Floor");

                RaycastHit hitInfo;
                if (Physics.Raycast(Camera.main.ScreenPointToRay(pos), out hitInfo, Mathf.Infinity, layerMask))
                {
                    // The Vector2's y carries world z. A hit at x 3.7, z -1.2 becomes (3, -2),
                    // since FloorToInt rounds toward negative infinity.
                    BuildingManager.Translate(new Vector2(Mathf.FloorToInt(hitInfo.point.x), Mathf.FloorToInt(hitInfo.point.z)));
                }
            }
        }
    }

    /// <summary>
    /// Subscribed once in Initialize rather than through SetClickActive, so it runs in every game
    /// state. It ends a drag by restoring camera input and placing the building, then restores
    /// press highlights.
    /// </summary>
    private void Release(Vector3 pos)
    {
        if (isDragging)
        {
            isDragging = false;
            CameraController.SetActive(true);
            BuildingManager.Place();
        }

        if (highlightedObjects != null && highlightedObjects.Count > 0)
        {
            foreach (var item in highlightedObjects)
            {
                // Objects that have meanwhile been moved to SelectedBuilding, for example by
                // HighlightAndZoomToSelectedBuilding, keep that layer.
                if (item.layer != LayerMask.NameToLayer("SelectedBuilding"))
                    ChangeLayerOfChildren(item.transform, "Building");
            }

            highlightedObjects.Clear();
        }
    }

    #endregion

    #region Player Data

    /// <summary>
    /// Updates all the player data out of the container playerData.
    /// </summary>
    /// <param name="playerData">The container with all player data.</param>
    public static void UpdatePlayerData(PlayerData playerData)
    {
        // Replaces the whole Player reference and refreshes the display with the same true flag
        // that AddExperience passes on a level change.
        Player = playerData;

        // Update player XP, coins and money
        instance.GUIElementPlayerData.UpdateDisplay(true);
    }

    public static void UpdateSpecialOffersDisplay()
    {
        instance.GUIElementPlayerData.UpdateSpecialOffersDisplay();
    }

    /// <summary>
    /// Chooses where the flying XP display starts. An ID above zero is looked up in
    /// BuildingManager.Buildings, and a missing building gives null, so no display appears. A null
    /// or non-positive ID uses LastSelectedTransform, then CameraFrontObject.
    /// </summary>
    public static void AddExperience(int amount, int playerLevel, int expCurrentLevel, int expNextLevel, int? buildingID)
    {
        Transform trans;
        if (buildingID != null && buildingID > 0)
        {
            Building building = BuildingManager.Buildings.Find(obj => obj.Data.ID == buildingID);
            trans = building != null ? building.transform : null;
        }
        else
        {
            trans = LastSelectedTransform ?? CameraFrontObject;
        }

        AddExperience(amount, playerLevel, expCurrentLevel, expNextLevel, trans);
    }

    /// <summary>
    /// The amount is always added to Experience, but the flying display appears only for positive
    /// amounts with a transform. The level values are copied only when playerLevel differs: with
    /// Level 4 and playerLevel 5, the three level fields are replaced and UpdateDisplay receives
    /// true.
    /// </summary>
    public static void AddExperience(int amount, int playerLevel, int expCurrentLevel, int expNextLevel, Transform trans)
    {
        // Update player XP
        Player.Experience += amount;

        if (trans != null && amount > 0)
            ObjectInfoDisplayManager.CreateFlyingDisplay(trans, amount, "Level", ObjectInfoDisplayManager.FlyingDisplayType.Exp, new Vector2(30, 30));

        bool leveledUp = Player.Level != playerLevel;
        if (leveledUp)
        {
            Player.Level = playerLevel;
            Player.ExperienceCurrentLevel = expCurrentLevel;
            Player.ExperienceNextLevel = expNextLevel;
        }

        // Refresh GUIPlayerData display
        instance.GUIElementPlayerData.UpdateDisplay(leveledUp);
    }

    public static void AddExperience(int amount, Transform trans)
    {
        // Passing the current level values keeps leveledUp false, so only Experience changes.
        AddExperience(amount, Player.Level, Player.ExperienceCurrentLevel, Player.ExperienceNextLevel, trans);
    }

    public static void SetExperience(int amount, int? buildingID)
    {
        SetExperience(amount, Player.Level, Player.ExperienceCurrentLevel, Player.ExperienceNextLevel, buildingID);
    }

    /// <summary>
    /// Converts an absolute total into a delta: with Experience 120 and amount 150, 30 is added and
    /// shown; with amount 100, -20 is added and no display appears.
    /// </summary>
    public static void SetExperience(int amount, int playerLevel, int expCurrentLevel, int expNextLevel, int? buildingID)
    {
        // Calculate the XP that must be added if the Player.Experience isn't actualized
        int expChange = amount - Player.Experience;

        AddExperience(expChange, playerLevel, expCurrentLevel, expNextLevel, buildingID);
    }

    /// <summary>
    /// Updates the amount of money of the current player.
    /// </summary>
    /// <param name="amount">The new amount of money.</param>
    public static void SetMoney(int amount)
    {
        // The difference is taken before Player.Money is overwritten. Going from 500 to 650 shows
        // a flying 150; decreases update the display only.
        int moneyDifference = amount - Player.Money;

        // Update player money
        Player.Money = amount;

        // Refresh GUIPlayerData display
        instance.GUIElementPlayerData.UpdateDisplay(false);

        if (moneyDifference > 0)
            ObjectInfoDisplayManager.CreateFlyingDisplay(LastSelectedTransform ?? CameraFrontObject, moneyDifference, "upcoin", ObjectInfoDisplayManager.FlyingDisplayType.Money, new Vector2(30, 30));
    }

    /// <summary>
    /// Updates the amount of coins of the current player.
    /// </summary>
    /// <param name="amount">The new amount of coins.</param>
    public static void SetCoins(int amount)
    {
        // Same flow as SetMoney, with a larger 50 by 50 display for gains.
        int coinsDifference = amount - Player.Coins;

        // Update player coins
        Player.Coins = amount;

        // Refresh GUIPlayerData display
        instance.GUIElementPlayerData.UpdateDisplay(false);

        if (coinsDifference > 0)
            ObjectInfoDisplayManager.CreateFlyingDisplay(LastSelectedTransform ?? CameraFrontObject, coinsDifference, "Diamant", ObjectInfoDisplayManager.FlyingDisplayType.Diamonds, new Vector2(50, 50));
    }

    #endregion

    #region Building Menus

    /// <summary>
    /// Is called when a building is selected by the player in overview mode. Opens the according building menu.
    /// </summary>
    /// <param name="building">The building instance.</param>
    public static void BuildingClick(Building building, bool overPin)
    {
        // Dispatches on the building's runtime type, and the checks run in order until one
        // matches. overPin chooses collecting over opening a menu for fields, production
        // buildings, stables, trees, decorations and, on the own farm, marketplaces. Trading,
        // wholesale and storage flush batched requests before opening.
        LastSelectedTransform = building.transform;

        if (building is BuildingField || building is BuildingProduction || building is BuildingStable)
        {
            instance.selectedBuilding = building;

            if (!overPin)
            {
                ProductionManager.InitializeRingMenu();
            }
            else
            {
                ProductionManager.CollectItemRequest(building);
                // Collecting opens no menu, so the selection is cleared at once.
                instance.selectedBuilding = null;
            }
        }
        else if (building is BuildingTradingPost)
        {
            NetworkRequests.SendBatchedRequests();

            TradingManager.InitializeMenu();
        }
        else if (building is BuildingWholesaleCustomer)
        {
            NetworkRequests.SendBatchedRequests();
            WholesaleCustomerManager.OpenOverviewWindow();
        }
        else if (building is BuildingObstacle || building is BuildingRuin)
        {
            instance.selectedBuilding = building;

            ObstacleManager.InitializeMenuRequest();
        }
        else if (building is BuildingTree)
        {
            if (!overPin)
            {
                instance.selectedBuilding = building;

                // Initialize new tree GUI
                OpenTreeMenu();
            }
            else
            {
                // Collecting from a tree leaves the selection untouched; Data.ID must have a value
                // here, as in the other branches that read ID.Value.
                DecorationManager.CollectDecorationItemRequest(building.Data.ID.Value);
            }

        }
        else if (building is BuildingDecoration)
        {
            instance.selectedBuilding = building;

            if (!overPin)
            {
                // Initialize new decoration info GUI
                DecorationManager.OpenDecorationInfo(building.Data.ID.Value);
            }
            else
            {
                DecorationManager.CollectDecorationItemRequest(building.Data.ID.Value);
            }

            // The selection is held only while the info window or collect request is started, then
            // cleared.
            instance.selectedBuilding = null;
        }
        else if (building is BuildingStorage)
        {
            NetworkRequests.SendBatchedRequests();

            instance.selectedBuilding = building;

            ProductionManager.InitializeStockMenu(((BuildingStorage)building).IsSilo);
        }
        else if (building is BuildingCharacter)
        {
            instance.selectedBuilding = building;

            TaskManager.InitializeMenuRequest(((BuildingCharacter)building).ID);
        }
        else if (building is BuildingMain)
        {
            ProfileManager.Initialize(ProfileManager.ProfileTab.Stats);
        }
        else if (building is BuildingGift)
        {
            SpecialOfferManager.OpenGift(((BuildingGift)building).Gift.ID);
        }
        else if (building is BuildingMarketplace)
        {
            // Money is collected only over the pin on the own farm; on a friend's farm the
            // overview opens even over the pin.
            if (overPin && !ActualVisitedFriendID.HasValue)
            {
                MarketplaceManager.ReceiveMarketplaceMoneyRequest(building.Data.ID.Value);
            }
            else
            {
                MarketplaceManager.InitializeOverview(building.Data.ID.Value);
            }
        }
    }

    /// <summary>
    /// Is called when an extension is clicked.
    /// </summary>
    /// <param name="extension">The instance of the extension object.</param>
    public static void ExtensionClick(Extension extension)
    {
        // Owned extensions do nothing when clicked.
        if (!extension.Data.Owned)
        {
            ExtensionManager.InitializeExtensionMenuRequest(extension);
        }
    }

    /// <summary>
    /// Is called when a building is selected by the player in build mode. Selects the object
    /// and opens the according build menu.
    /// </summary>
    /// <param name="building">The building instance.</param>
    public static void BuildModeSelect(BuildingMoveable building)
    {
        // Cancel is called while the previous building is still stored, and Select after the new
        // one is stored; the build buttons are enabled because a selection now exists.
        BuildingManager.Cancel();
        instance.selectedBuilding = building;
        BuildingManager.Select();
        ((GUIBuild)GetGUIElement(typeof(GUIBuild))).EnableButtons();
    }

    /// <summary>
    /// Rotates the object selected by the player in build mode.
    /// </summary>
    public static void BuildModeRotate()
    {
        BuildingManager.Rotate();
    }

    /// <summary>
    /// Destroys the object selected by the player in build mode.
    /// </summary>
    public static void BuildModeDestroy()
    {
        BuildingManager.Delete();
        // The selection is cleared after the delete, and the buttons are disabled again as in a
        // fresh build menu.
        instance.selectedBuilding = null;
        ((GUIBuild)GetGUIElement(typeof(GUIBuild))).DisableButtons();
    }

    /// <summary>
    /// Cancels building mode from the build mode GUI.
    /// </summary>
    public static void BuildModeCancel()
    {
        BuildingManager.Cancel();
    }

    /// <summary>
    /// Opens the shop window.
    /// </summary>
    public static void OpenShop()
    {
        // Reopening the current menu skips CloseOpenWindow so it is not closed and reopened;
        // gameState is written last, so CloseOpenWindow still sees the previous state. The other
        // Open…Menu methods follow the same order.
        if (gameState != GameState.Shop)
            CloseOpenWindow();

        instance.SetClickActive(false);

        GetGUIElement(typeof(GUIActionBar)).Close();

        GetGUIElement(typeof(GUIBottom)).Open();
        GetGUIElement(typeof(GUIShop)).Open();

        gameState = GameState.Shop;
    }

    public static void OpenRelationsMenu()
    {
        if (gameState != GameState.Relations)
            CloseOpenWindow();

        instance.SetClickActive(false);

        GetGUIElement(typeof(GUIActionBar)).Close();
        // The friend bar is closed too, so relations can be opened on a friend's farm.
        GetGUIElement(typeof(GUIVisitFriendBar)).Close();

        GetGUIElement(typeof(GUIBottom)).Open();
        GetGUIElement(typeof(GUIRelations)).Open();

        gameState = GameState.Relations;
    }

    /// <summary>
    /// Opens the build window.
    /// </summary>
    public static void OpenBuildMenu()
    {
        // Build mode subscribes Move instead of disabling clicks, because Click's Build branch
        // selects buildings. The buttons stay disabled until BuildModeSelect. Extension build mode
        // and hidden info displays are reverted in CloseOpenWindow's Build case.
        if (gameState != GameState.Build)
            CloseOpenWindow();

        instance.SetMoveActive(true);

        GetGUIElement(typeof(GUIActionBar)).Close();

        GetGUIElement(typeof(GUIBuild)).Open();
        ((GUIBuild)GetGUIElement(typeof(GUIBuild))).DisableButtons();

        ExtensionManager.SetBuildMode(true);

        gameState = GameState.Build;

        ObjectInfoDisplayManager.DeactivateAllDisplays();
    }

    /// <summary>
    /// Opens the production window.
    /// </summary>
    public static void OpenProductionMenu()
    {
        // HighlightAndZoomToSelectedBuilding only acts if selectedBuilding is set, as
        // BuildingClick does for fields, production buildings and stables.
        if (gameState != GameState.Production)
            CloseOpenWindow();

        instance.SetClickActive(false);

        GetGUIElement(typeof(GUIActionBar)).Close();

        GetGUIElement(typeof(GUIRingMenu)).Open();

        gameState = GameState.Production;

        HighlightAndZoomToSelectedBuilding();

        ObjectInfoDisplayManager.DeactivateAllDisplays();
    }

    /// <summary>
    /// Opens the trading window.
    /// </summary>
    public static void OpenTradingMenu()
    {
        if (gameState != GameState.Trading)
            CloseOpenWindow();

        instance.SetClickActive(false);

        GetGUIElement(typeof(GUIActionBar)).Close();

        GetGUIElement(typeof(GUICustomer)).Open();
        // Activating, resetting and playing forward replays the overlay tween from its start on
        // every opening.
        instance.GUIClickBlock.gameObject.SetActive(true);
        instance.GUIClickBlock.ResetToBeginning();
        instance.GUIClickBlock.PlayForward();

        gameState = GameState.Trading;
    }

    public static void OpenWholesaleCustomerMenu()
    {
        if (gameState != GameState.WholesaleCustomer)
            CloseOpenWindow();

        instance.SetClickActive(false);

        GetGUIElement(typeof(GUIActionBar)).Close();

        GetGUIElement(typeof(GUIWholesaleCustomer)).Open();
        instance.GUIClickBlock.gameObject.SetActive(true);
        instance.GUIClickBlock.ResetToBeginning();
        instance.GUIClickBlock.PlayForward();

        gameState = GameState.WholesaleCustomer;
    }

    /// <summary>
    /// Opens the obstacle campfire window.
    /// </summary>
    public static void OpenObstacleMenu()
    {
        // Only the click block and the state are set; the Obstacle case in CloseOpenWindow just
        // clears the selection.
        if (gameState != GameState.Obstacle)
            CloseOpenWindow();

        instance.SetClickActive(false);

        GetGUIElement(typeof(GUIActionBar)).Close();

        instance.GUIClickBlock.gameObject.SetActive(true);
        instance.GUIClickBlock.ResetToBeginning();
        instance.GUIClickBlock.PlayForward();

        gameState = GameState.Obstacle;
    }

    /// <summary>
    /// Opens the storage window.
    /// </summary>
    public static void OpenStorageMenu()
    {
        if (gameState != GameState.Storage)
            CloseOpenWindow();

        instance.SetClickActive(false);

        GetGUIElement(typeof(GUIActionBar)).Close();

        GetGUIElement(typeof(GUIStorageMenu)).Open();
        instance.GUIClickBlock.gameObject.SetActive(true);
        instance.GUIClickBlock.ResetToBeginning();
        instance.GUIClickBlock.PlayForward();

        gameState = GameState.Storage;
    }

    /// <summary>
    /// Unlike most menus, the action bar is left open here.
    /// </summary>
    public static void OpenSearchMenu()
    {
        if (gameState != GameState.Search)
            CloseOpenWindow();

        instance.SetClickActive(false);

        GetGUIElement(typeof(GUISearchMenu)).Open();
        instance.GUIClickBlock.gameObject.SetActive(true);
        instance.GUIClickBlock.ResetToBeginning();
        instance.GUIClickBlock.PlayForward();

        gameState = GameState.Search;
    }

    public static void OpenMessageMenu()
    {
        if (gameState != GameState.Message)
            CloseOpenWindow();

        instance.SetClickActive(false);

        GetGUIElement(typeof(GUIActionBar)).Close();

        GetGUIElement(typeof(GUIMessageMenu)).Open();
        instance.GUIClickBlock.gameObject.SetActive(true);
        instance.GUIClickBlock.ResetToBeginning();
        instance.GUIClickBlock.PlayForward();

        gameState = GameState.Message;
    }

    /// <summary>
    /// Opens the extension menu.
    /// </summary>
    public static void OpenExtensionMenu()
    {
        if (gameState != GameState.Extension)
            CloseOpenWindow();

        instance.SetClickActive(false);

        GetGUIElement(typeof(GUIActionBar)).Close();

        GetGUIElement(typeof(GUIExtensionMenu)).Open();
        instance.GUIClickBlock.gameObject.SetActive(true);
        instance.GUIClickBlock.ResetToBeginning();
        instance.GUIClickBlock.PlayForward();

        gameState = GameState.Extension;
    }

    public static void OpenStoryQuestMenu()
    {
        if (gameState != GameState.StoryQuest)
            CloseOpenWindow();

        instance.SetClickActive(false);

        GetGUIElement(typeof(GUIActionBar)).Close();

        GetGUIElement(typeof(GUIStoryQuest)).Open();
        instance.GUIClickBlock.gameObject.SetActive(true);
        instance.GUIClickBlock.ResetToBeginning();
        instance.GUIClickBlock.PlayForward();

        gameState = GameState.StoryQuest;
    }

    /// <summary>
    /// Opens the task window.
    /// </summary>
    public static void OpenTaskMenu()
    {
        if (gameState != GameState.Task)
            CloseOpenWindow();

        instance.SetClickActive(false);

        GetGUIElement(typeof(GUIActionBar)).Close();

        GetGUIElement(typeof(GUITaskMenu)).Open();
        instance.GUIClickBlock.gameObject.SetActive(true);
        instance.GUIClickBlock.ResetToBeginning();
        instance.GUIClickBlock.PlayForward();

        gameState = GameState.Task;
    }

    public static void OpenSkipTaskCooldownMenu()
    {
        if (gameState != GameState.SkipTaskCooldown)
            CloseOpenWindow();

        instance.SetClickActive(false);

        GetGUIElement(typeof(GUIActionBar)).Close();

        GetGUIElement(typeof(GUISkipTaskCooldown)).Open();
        instance.GUIClickBlock.gameObject.SetActive(true);
        instance.GUIClickBlock.ResetToBeginning();
        instance.GUIClickBlock.PlayForward();

        gameState = GameState.SkipTaskCooldown;
    }

    public static void OpenProfileMenu()
    {
        if (gameState != GameState.Profile)
            CloseOpenWindow();

        instance.SetClickActive(false);

        GetGUIElement(typeof(GUIActionBar)).Close();

        GetGUIElement(typeof(GUIProfileMenu)).Open();
        instance.GUIClickBlock.gameObject.SetActive(true);
        instance.GUIClickBlock.ResetToBeginning();
        instance.GUIClickBlock.PlayForward();

        gameState = GameState.Profile;
    }

    /// <summary>
    /// Follows the production menu pattern: selection highlight, camera zoom with the steeper tilt
    /// used for trees, and hidden info displays.
    /// </summary>
    public static void OpenTreeMenu()
    {
        if (gameState != GameState.Tree)
            CloseOpenWindow();

        instance.SetClickActive(false);

        GetGUIElement(typeof(GUIActionBar)).Close();

        GetGUIElement(typeof(GUITreeMenu)).Open();

        gameState = GameState.Tree;

        HighlightAndZoomToSelectedBuilding();

        ObjectInfoDisplayManager.DeactivateAllDisplays();
    }

    /// <summary>
    /// No click block is shown for the error menu.
    /// </summary>
    public static void OpenErrorMenu()
    {
        if (gameState != GameState.Error)
            CloseOpenWindow();

        instance.SetClickActive(false);

        GetGUIElement(typeof(GUIActionBar)).Close();

        GetGUIElement(typeof(GUIError)).Open();

        gameState = GameState.Error;
    }

    /// <summary>
    /// Clicks are turned off while the overlay is shown and back on when it is hidden. A
    /// transparent request sets alpha 0.05, so the overlay barely shows but still covers the
    /// screen.
    /// </summary>
    public static void ShowWaitForNetworkScreen(bool setActive = true, bool transparent = false)
    {
        instance.SetClickActive(!setActive);
        if (setActive)
            instance.clickBlockWaitForNetworkRequest.alpha = transparent ? 0.05f : 1f;

        instance.clickBlockWaitForNetworkRequest.gameObject.SetActive(setActive);
    }

    /// <summary>
    /// Runs the cleanup for the current state, then a common reset: clicks on, click block off,
    /// state Overview, LastSelectedTransform cleared, and the action bar or friend bar opened.
    /// Called in Overview, only the common reset runs.
    /// </summary>
    public static void CloseOpenWindow()
    {
        switch (gameState)
        {
            case GameState.Shop:
                GetGUIElement(typeof(GUIShop)).Close();
                GetGUIElement(typeof(GUIBottom)).Close();
                break;

            case GameState.Relations:
                GetGUIElement(typeof(GUIRelations)).Close();
                GetGUIElement(typeof(GUIBottom)).Close();
                break;

            case GameState.Build:
                // Move is unsubscribed before the pending build operation is cancelled; displays
                // hidden by OpenBuildMenu are reactivated and refreshed.
                instance.SetMoveActive(false);
                BuildModeCancel();
                GetGUIElement(typeof(GUIBuild)).Close();
                ExtensionManager.SetBuildMode(false);
                instance.selectedBuilding = null;
                ObjectInfoDisplayManager.ActivateAllDisplays();
                ObjectInfoDisplayManager.UpdateAllDisplays();
                break;

            case GameState.Production:
                GetGUIElement(typeof(GUIRingMenu)).Close();
                // Highlight and zoom are reset before selectedBuilding is cleared, because the
                // reset reads that field.
                ResetHighlightAndZoomFromSelectedBuilding();
                instance.selectedBuilding = null;
                ObjectInfoDisplayManager.ActivateAllDisplays();
                ObjectInfoDisplayManager.UpdateAllDisplays();
                break;

            case GameState.Trading:
                GetGUIElement(typeof(GUICustomer)).Close();
                break;

            case GameState.WholesaleCustomer:
                GetGUIElement(typeof(GUIWholesaleCustomer)).Close();
                break;

            case GameState.Obstacle:
                instance.selectedBuilding = null;
                break;

            case GameState.Storage:
                GetGUIElement(typeof(GUIStorageMenu)).Close();
                instance.selectedBuilding = null;
                break;

            case GameState.Search:
                GetGUIElement(typeof(GUISearchMenu)).Close();
                break;

            case GameState.Message:
                GetGUIElement(typeof(GUIMessageMenu)).Close();
                break;

            case GameState.Extension:
                GetGUIElement(typeof(GUIExtensionMenu)).Close();
                break;

            case GameState.Task:
                GetGUIElement(typeof(GUITaskMenu)).Close();
                break;

            case GameState.StoryQuest:
                GetGUIElement(typeof(GUIStoryQuest)).Close();
                // Story quests also notify StoryQuestManager in addition to closing the GUI.
                StoryQuestManager.CloseWindow();
                break;

            case GameState.SkipTaskCooldown:
                GetGUIElement(typeof(GUISkipTaskCooldown)).Close();
                break;

            case GameState.Profile:
                GetGUIElement(typeof(GUIProfileMenu)).Close();
                break;

            case GameState.Tree:
                GetGUIElement(typeof(GUITreeMenu)).Close();
                // Same order as the Production case: reset while the selection is still stored,
                // then clear it.
                ResetHighlightAndZoomFromSelectedBuilding();
                instance.selectedBuilding = null;
                ObjectInfoDisplayManager.ActivateAllDisplays();
                ObjectInfoDisplayManager.UpdateAllDisplays();
                break;

            case GameState.Error:
                GetGUIElement(typeof(GUIError)).Close();
                break;
        }

        instance.SetClickActive(true);
        instance.GUIClickBlock.gameObject.SetActive(false);

        gameState = GameState.Overview;
        LastSelectedTransform = null;

        if (ActualVisitedFriendID.HasValue == false)
            GetGUIElement(typeof(GUIActionBar)).Open();
        else
            GetGUIElement(typeof(GUIVisitFriendBar)).Open();
    }

    /// <summary>
    /// Returns a GUI element of the given type. The element has to be in the GUIElements list of the Game Manager.
    /// </summary>
    /// <param name="type">The type of the GUI element.</param>
    /// <returns>The GUI element, or null if none of that type is in the list.</returns>
    public static GUIBase GetGUIElement(Type type)
    {
        // Matches the exact runtime type with GetType(), so a subclass instance does not match its
        // base type; the first match in the list is returned.
        return instance.GUIElements.Find(obj => obj.GetType() == type);
    }

    /// <summary>
    /// Wrapper for activating the click block.
    /// </summary>
    /// <param name="state">Active boolean.</param>
    public static void SetClickBlock(bool state)
    {
        instance.GUIClickBlock.gameObject.SetActive(state);
    }

    #endregion

    #region Ingame Display

    public static void InstantiateItemDisplay(string spriteName, int amount, Transform building)
    {
        // Random.value lies in 0 to 1, so each screen offset falls between -40 and 40; a value of
        // 0.25 gives -20. The move vector has x and z between -0.5 and 0.5 and y between 3 and
        // 4.5.
        UIObjectInfoDisplay display = UIObjectInfoDisplay.CreateNewInfoDisplay(instance.ItemDisplay, building, new Vector2(-40 + UnityEngine.Random.value * 80, -40 + UnityEngine.Random.value * 80));
        display.ChangeText(amount.ToString());
        display.ChangeSprite(spriteName, null);
        display.SetMoveAction(new Vector3(-0.5f + UnityEngine.Random.value * 1, 3 + UnityEngine.Random.value * 1.5f, -0.5f + UnityEngine.Random.value * 1), 4f, true);
    }

    #endregion

    #region Building Highlight and Zoom

    /// <summary>
    /// Moves the selected building to the SelectedBuilding layer, which Click and Press do not hit
    /// but Move does. The camera position is stored only when the camera is not already moving, so
    /// a running move does not overwrite it. Pitch is zeroed before centering with tilt -6 for
    /// production buildings and trees, -1.5 otherwise.
    /// </summary>
    public static void HighlightAndZoomToSelectedBuilding()
    {
        if (instance.selectedBuilding != null)
        {
            ChangeLayerOfChildren(instance.selectedBuilding.transform, "SelectedBuilding");

            instance.selectedBuilding.PlayLoopTween();

            float angleZ = SelectedBuilding is BuildingProduction || SelectedBuilding is BuildingTree ? -6f : -1.5f;

            if (!CameraController.IsInAction)
                CameraController.StorePosition();

            CameraController.CameraTransform.eulerAngles = new Vector3(0f, CameraController.CameraTransform.eulerAngles.y, CameraController.CameraTransform.eulerAngles.z);

            CameraController.CenterOnPoint(new Vector2(instance.selectedBuilding.transform.position.x, instance.selectedBuilding.transform.position.z), instance.CameraMoveToBuildingSpeed, 5f + 0.25f, Quaternion.Euler(angleZ, CameraController.CameraTransform.eulerAngles.y, CameraController.CameraTransform.eulerAngles.z));
            CameraController.RotateAround(3f, instance.selectedBuilding.transform.position);
        }
    }

    /// <summary>
    /// Puts the building back on the Building layer and stops its tween; the camera returns to its
    /// stored position even when nothing is selected.
    /// </summary>
    public static void ResetHighlightAndZoomFromSelectedBuilding()
    {
        if (instance.selectedBuilding != null)
        {
            ChangeLayerOfChildren(instance.selectedBuilding.transform, "Building");

            instance.selectedBuilding.StopLoopTween();
        }

        CameraController.MoveToStoredPosition(instance.CameraMoveToBuildingSpeed);
    }

    /// <summary>
    /// Sets the layer on the transform and, depth first, on every descendant, because raycast masks
    /// test the layer of whichever collider object is hit.
    /// </summary>
    public static void ChangeLayerOfChildren(Transform trans, string layerName)
    {
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);
        foreach (Transform child in trans)
        {
            ChangeLayerOfChildren(child, layerName);
        }
    }

    #endregion

    #region Various Events

    /// <summary>
    /// Opens the official game store page.
    /// </summary>
    public static void OpenGameStorePage()
    {
        // Opens a fixed store address through the platform's URL handler.
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.alvario.newzealandfarmer");
    }

    /// <summary>
    /// Plays the button click clip at volume 0.25.
    /// </summary>
    public static void PlayButtonSound()
    {
        AudioManager.PlaySound(instance.soundButtonClick, 0.25f);
    }

    /// <summary>
    /// Yes calls DeleteAccount on this object by name; No has no target. The popup number is
    /// switched to 1 for this popup and back to 0 afterwards, the same pattern as the quit popup in
    /// Update.
    /// </summary>
    public void DeleteAccountRequest()
    {
        PopupManager.ChangePopupNumber(1);
        PopupManager.NewPopup("Delete and completely reset this account?", new PopupManager.PopupButton("Yes", this, "DeleteAccount"), new PopupManager.PopupButton("No", null, string.Empty));
        PopupManager.ChangePopupNumber(0);
    }

    /// <summary>
    /// Deletes and resets the current device account.
    /// Use only for debug purposes.
    /// </summary>
    public void DeleteAccount()
    {
        NetworkRequests.DeleteAccount();
    }

    public void QuitApplication()
    {
        Application.Quit();
    }

    /// <summary>
    /// Runs every frame. Periodically unloads unused assets and requests a user status update,
    /// and asks to quit the app when the back key is pressed.
    /// </summary>
    private void Update()
    {
        // Counts down in seconds and resets to a full 300 rather than carrying overshoot: at 0.01
        // with a 0.03 frame the timer reaches -0.02 and restarts at 300.
        userUpdateTimer -= Time.deltaTime;

        // PERFORMANCE: Execute every 5 minutes and unload unused assets
        if (userUpdateTimer <= 0f)
        {
            userUpdateTimer = 300f;

            Resources.UnloadUnusedAssets();

            // The status update needs the own farm, a non-empty ssid and loaded player data;
            // unused assets are unloaded every cycle regardless.
            if (ActualVisitedFriendID.HasValue == false && TestuserID != null && GameManager.TestuserID != "" && Player != null)
            {
                NetworkRequests.GetUserStatusUpdate(false);
            }
        }

        // Escape also reports the Android back key. The quit popup opens only after login and
        // while fewer than five popups are open, which bounds repeated presses.
        if (Input.GetKeyDown(KeyCode.Escape) && PopupManager.GetPopupsOpenCount() < 5 && Player != null)
        {
            PopupManager.ChangePopupNumber(1);
            PopupManager.NewPopup(TranslationManager.GetTranslation("popup_closeApp"), new PopupManager.PopupButton(TranslationManager.GetTranslation("Yes"), this, "QuitApplication"), new PopupManager.PopupButton(TranslationManager.GetTranslation("No"), null, string.Empty));
            PopupManager.ChangePopupNumber(0);
        }
    }

    /// <summary>
    /// Method will be called when the application pauses or resumes. On resume the game data
    /// is refreshed, on pause pending requests are sent. This method is mainly used for tablets
    /// where the app doesn't quit on pressing the home button.
    /// </summary>
    /// <param name="pauseStatus">True if the application is paused.</param>
    private void OnApplicationPause(bool pauseStatus)
    {
        // Resumed: refresh game data
        if (Player != null && !pauseStatus && applicationInactive)
        {
            // Runs only on the change from paused to resumed with player data loaded; on a
            // friend's farm a resume does nothing. The own farm refreshes a subset of the
            // Initialize requests, or the combined refresh when GroupRequests is set.
            if (ActualVisitedFriendID.HasValue == false)
            {
                if (GroupRequests)
                {
                    NetworkRequests.RefreshGameState();
                }
                else
                {
                    NetworkRequests.GetTrucks();
                    NetworkRequests.GetCustomers();
                    NetworkRequests.GetWholesaleCustomer();
                    NetworkRequests.GetFarmOverview();
                    NetworkRequests.GetCurrentTask();
                    NetworkRequests.GetSpecialOffers();
                    NetworkRequests.GetWildlifeQuest();
                }

                // Recall user Update after 5 minutes
                NetworkRequests.GetUserStatusUpdate(true);
            }
        }
        // Paused: send pending requests
        else if (pauseStatus && !applicationInactive)
        {
            // Runs only on the change from active to paused, sending queued batched requests.
            NetworkRequests.SendBatchedRequests();
        }

        // Stored after the branches so each call compares against the previous state: pause
        // flushes and stores true, the next resume refreshes and stores false, and a second resume
        // does nothing.
        applicationInactive = pauseStatus;
    }

    /// <summary>
    /// InputManager's events are accessed statically, so they would keep calling this object after
    /// a scene reload; clicks and moves go through the guarded setters, while Release, added
    /// directly in Initialize, is removed directly.
    /// </summary>
    private void OnDestroy()
    {
        SetClickActive(false);
        SetMoveActive(false);
        InputManager.Release -= Release;
    }

    #endregion
}
