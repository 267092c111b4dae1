/*
 * Tracks the story quest list from the server and drives the story quest menu and its button.
 * Initialize and NewStoryQuest both request the overview, and the openWindow flag tells
 * InitializeCallback whether the menu should open. Each callback refreshes the button and claims a
 * finished quest that has not been rewarded, whose reward callback then marks it and shows the
 * completion window.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoryQuestManager : MonoBehaviour
{
    #region PROPERTIES

    static StoryQuestManager instance;
    public static List<StoryQuest> ActualStoryQuests { get; private set; }
    public static int? NewStoryQuestID { get; private set; }
    /// <summary>
    /// True only between a user-started Initialize and its callback; NewStoryQuest clears it so a
    /// server-pushed refresh does not open the menu.
    /// </summary>
    private bool openWindow;

    [SerializeField]
    GUIStoryQuestButton storyQuestButton;

    #endregion

    #region PUBLIC METHODS

    public static void Initialize()
    {
        instance.openWindow = true;
        NetworkRequests.GetStoryQuestOverview();
    }

    public static void InitializeCallback(List<StoryQuest> storyQuests)
    {
        ActualStoryQuests = storyQuests;
        // Opening the menu also clears NewStoryQuestID and sets the button state, so the new-quest
        // marker is consumed only when the window actually opens.
        if (instance.openWindow)
        {
            GameManager.OpenStoryQuestMenu();
            instance.openWindow = false;
            NewStoryQuestID = null;
            instance.storyQuestButton.UpdateState(true);
        }

        // The button is updated and unrewarded quests are claimed on every overview callback,
        // whether or not the window opened.
        instance.storyQuestButton.UpdateButton();
        ClaimUnrewardedQuests();
    }

    public static void GetReward(int storyQuestID)
    {
        NetworkRequests.GetStoryQuestReward(storyQuestID);
    }

    public static void GetRewardCallback(int storyQuestID)
    {
        var actStoryQuest = ActualStoryQuests.Find(obj => obj.QuestID == storyQuestID);
        if(actStoryQuest != null)
        {
            actStoryQuest.Rewarded = true;
            GUIStoryQuestCompleted gsgCompleted = (GUIStoryQuestCompleted)GameManager.GetGUIElement(typeof(GUIStoryQuestCompleted));
            gsgCompleted.Initialize(actStoryQuest);
        }
    }

    public static void NewStoryQuest(int storyQuestID)
    {
        NewStoryQuestID = storyQuestID;
        // The new ID is kept until the player next opens the window through Initialize.
        instance.openWindow = false;
        NetworkRequests.GetStoryQuestOverview();
    }

    public static void ClaimUnrewardedQuests()
    {
        if (ActualStoryQuests != null && ActualStoryQuests.Count > 0)
        {
            // Only the first quest that is finished and not yet rewarded is claimed per call;
            // further ones wait for the next overview callback.
            var element = ActualStoryQuests.Find(obj => obj.Finished && !obj.Rewarded);
            if (element != null)
                GetReward(element.ID);
        }
    }

    public static void CloseWindow()
    {
        instance.storyQuestButton.UpdateState(false);
    }

    #endregion

    #region PRIVATE METHODS

    void Awake()
    {
        instance = this;
        openWindow = false;
    }

    #endregion

    #region CLASSES

    public class StoryQuest
    {
        public int ID;
        public int QuestID;
        public bool Rewarded;
        public bool Finished;
        public List<StoryQuestElement> Elements;
        public List<ProductionManager.Item> RewardItems;
        public int RewardMoney;
        public int RewardDiamonds;
        public int RewardExp;
    }

    public class StoryQuestElement
    {
        public int ID;
        public StoryQuestElementType Type;
        public int AmountNeeded;
        public int AmountHave;
    }

    public enum StoryQuestElementType
    {
        Structure,
        Animal,
        Item
    }

    #endregion
}
