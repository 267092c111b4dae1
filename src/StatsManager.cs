/*
 * Keeps the player's profile stats and settings, and turns profile edits into request and callback
 * pairs with the server. Each request method sends a network call only when the new value differs
 * from the current one. The matching callback writes the confirmed value locally and redraws the
 * stats tab if the profile menu is open. Stats are fetched only when asked for, and settings are
 * replaced whole through UpdateSettings.
 */
using UnityEngine;

public class StatsManager : MonoBehaviour
{
    #region PROPERTIES

    public static Stats ProfileStats { get; private set; }
    public static Settings PlayerSettings { get; private set; }

    #endregion

    #region PUBLIC METHODS

    public static void Initialize()
    {
        NetworkRequests.GetUserStats();
    }

    /// <summary>
    /// The profile menu is opened first if needed, then the stats are stored and the stats tab is
    /// opened, so the tab sees the new data.
    /// </summary>
    public static void InitializeCallback(Stats stats)
    {
        if (GameManager.ActualGameState != GameManager.GameState.Profile)
            GameManager.OpenProfileMenu();
        ProfileStats = stats;
        GUIProfileMenu profileMenu = (GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu));
        profileMenu.OpenTabStats();
    }

    public static void ChangeUserNameRequest(string newName)
    {
        // An empty, null or unchanged name sends nothing and just returns the menu to the stats
        // tab.
        if (!string.IsNullOrEmpty(newName) && newName != GameManager.Player.Name)
            NetworkRequests.ChangeUserName(newName);
        else
        {
            GUIProfileMenu profileMenu = (GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu));
            profileMenu.OpenTabStats();
        }
    }

    public static void ChangeUserNameCallback(string newName, string warning)
    {
        // The name returned by the server is applied whatever warning comes with it; the warning
        // only decides which popup, if any, is shown.
        GameManager.Player.Name = newName;
        if (GameManager.ActualGameState == GameManager.GameState.Profile)
        {
            GUIProfileMenu profileMenu = (GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu));
            profileMenu.OpenTabStats();
        }
        // Each known warning string maps to its own translated popup text; any other value,
        // including null, shows no popup.
        switch(warning)
        {
            case "not unique":
                PopupManager.NewPopup(TranslationManager.GetTranslation("profile_redundantName"), TranslationManager.GetTranslation("Okay"));
                break;
            case "system":
                PopupManager.NewPopup(TranslationManager.GetTranslation("profile_forbiddenName"), TranslationManager.GetTranslation("Okay"));
                break;
            case "too short":
                PopupManager.NewPopup(TranslationManager.GetTranslation("profile_tooShortName"), TranslationManager.GetTranslation("Okay"));
                break;
            case "special chars":
                PopupManager.NewPopup(TranslationManager.GetTranslation("profile_forbiddenChars"), TranslationManager.GetTranslation("Okay"));
                break;
        }
        // The device account name is updated on every callback, with or without a warning.
        GameManager.SetDeviceAccountName(newName);
    }

    public static void ChangeUserAvatarRequest(int index)
    {
        // Avatar indexes are compared with the current one so that choosing the same avatar sends
        // no request.
        if (index != GameManager.Player.Avatar)
            NetworkRequests.ChangeUserAvatar(index);
    }

    public static void ChangeUserAvatarCallback(int index)
    {
        GameManager.Player.Avatar = index;
        if (GameManager.ActualGameState == GameManager.GameState.Profile)
        {
            GUIProfileMenu profileMenu = (GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu));
            profileMenu.OpenTabStats();
        }
    }

    public static void ChangeBlockFriendRequestsRequest(bool block)
    {
        // Both block requests compare against PlayerSettings as last stored by UpdateSettings, so
        // settings have to be loaded before either is used.
        if (block != PlayerSettings.BlockFriendRequests)
            NetworkRequests.BlockFriendList(block);
    }

    public static void ChangeBlockMessagesRequest(bool block)
    {
        if (block != PlayerSettings.BlockMessages)
            NetworkRequests.BlockMessages(block);
    }

    public static void ChangeBlockFriendRequestsCallback(bool block)
    {
        PlayerSettings.BlockFriendRequests = block;
        if (GameManager.ActualGameState == GameManager.GameState.Profile)
        {
            GUIProfileMenu profileMenu = (GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu));
            profileMenu.OpenTabStats();
        }
    }

    public static void ChangeBlockMessagesCallback(bool block)
    {
        PlayerSettings.BlockMessages = block;
        if (GameManager.ActualGameState == GameManager.GameState.Profile)
        {
            GUIProfileMenu profileMenu = (GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu));
            profileMenu.OpenTabStats();
        }
    }

    /// <summary>
    /// The settings object is replaced whole, and the stats tab is refreshed only while the profile
    /// state is active.
    /// </summary>
    public static void UpdateSettings(Settings settings)
    {
        PlayerSettings = settings;
        if (GameManager.ActualGameState == GameManager.GameState.Profile)
        {
            GUIProfileMenu profileMenu = (GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu));
            profileMenu.OpenTabStats();
        }
    }

    #endregion

    #region CLASSES

    public class Stats
    {
        public int StructureAmount;
        public int QuestAmount;
        public int TaskAmount;
        public int AchievementAmount;
        public int AnimalAmount;
        public int ExtensionAmount;
        public int DecorationAmount;
        public int FriendAmount;
    }

    public class Settings
    {
        public bool BlockFriendRequests;
        public bool BlockMessages;
    }

    #endregion
}
