/*
 * Shows the story quests as pages of fixed-size list slots, with a detail pane for one selected
 * quest. Open picks a default quest, builds the list through UpdateElements and ShowElements, and
 * then fills the pane with ShowInfo. The filtered list in shownStoryQuests, the page counters and
 * shownStoryQuestID are shared by all these steps. shownStoryQuestID decides which slot's button
 * is disabled as the current selection. The page input and the active-only toggle call back into
 * ShowElements and UpdateElements, and a list slot's click calls ShowInfo(int).
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIStoryQuest : GUIBase
{
    [SerializeField]
    private List<GUIStoryQuestElement> storyQuestElements;

    [SerializeField]
    private UILabel labelDisplayHead;

    [SerializeField]
    private UILabel labelDisplayDesc;

    [SerializeField]
    private UIToggle toggleActiveQuests;

    [SerializeField]
    private List<GUIItemCount> itemRewards;

    [SerializeField]
    private List<GUIStoryQuestTask> taskElements;

    [SerializeField]
    private Transform transformRewardDisplay;

    [SerializeField]
    private UIScrollView displayScrollView;

    [SerializeField]
    private UINumberInput inputPage;

    /// <summary>
    /// One-based page number; ShowElements turns it into the first quest index of the page.
    /// </summary>
    private int page;
    private int maxPage;
    private bool showOnlyActive;

    /// <summary>
    /// When the active-only filter is off, this is the manager's own list rather than a filtered
    /// copy.
    /// </summary>
    private List<StoryQuestManager.StoryQuest> shownStoryQuests;
    /// <summary>
    /// Zero until ShowInfo runs; the slot whose ID equals this value has its button disabled.
    /// </summary>
    private int shownStoryQuestID;

    public override void Open()
    {
        // With no quests the window is never opened and only a popup appears.
        if (StoryQuestManager.ActualStoryQuests != null && StoryQuestManager.ActualStoryQuests.Count > 0)
        {
            StoryQuestManager.StoryQuest defaultQuest = null;

            //new quest
            if (StoryQuestManager.NewStoryQuestID.HasValue)
            {
                // The default is the new quest if it is in the list, else the first unfinished
                // one, else the first quest. Example: quests 1 (finished), 2 and 3 with new ID 3
                // gives 3; with no new ID it gives 2; if all are finished it gives 1.
                defaultQuest = StoryQuestManager.ActualStoryQuests.Find((obj) => { return obj.QuestID == StoryQuestManager.NewStoryQuestID.Value; });
            }

            //unfinished quest
            if (defaultQuest == null)
            {
                defaultQuest = StoryQuestManager.ActualStoryQuests.Find((obj) => { return !obj.Finished; }) ?? StoryQuestManager.ActualStoryQuests[0];
            }

            base.Open();
            UpdateElements();
            ShowInfo(defaultQuest);
        }
        else
        {
            //no story quest
            PopupManager.NewPopup(TranslationManager.GetTranslation("storyQuest_noQuest"), TranslationManager.GetTranslation("Okay"));
        }
    }

    private void UpdateElements()
    {
        shownStoryQuests = showOnlyActive ? StoryQuestManager.ActualStoryQuests.FindAll((obj) => { return !obj.Finished; }) : StoryQuestManager.ActualStoryQuests;
        // Every rebuild, including a filter change, goes back to page 1.
        page = 1;
        // Example: 7 quests and 3 slots give ceil(7/3) = 3 pages. An empty filtered list gives 0.
        maxPage = Mathf.CeilToInt((float)shownStoryQuests.Count / (float)storyQuestElements.Count);
        ShowElements();
    }

    private void ShowElements()
    {
        // The input is rebuilt on each redraw and binds OnChangePage by its method name, so
        // renaming that method breaks paging.
        inputPage.Initialize(new EventDelegate(this, "OnChangePage"), page, maxPage, 1);

        //show elements
        for (int i = 0; i < storyQuestElements.Count; i++)
        {
            // Example: page 2 with 3 slots uses quest indices 3, 4 and 5. Slots past the end of
            // the list are hidden.
            int questIndex = (page - 1) * storyQuestElements.Count + i;
            if (shownStoryQuests != null && questIndex < shownStoryQuests.Count)
            {
                storyQuestElements[i].gameObject.SetActive(true);
                storyQuestElements[i].Initialize(shownStoryQuests[questIndex].QuestID, shownStoryQuests[questIndex].Finished);
            }
            else
            {
                storyQuestElements[i].gameObject.SetActive(false);
            }
        }

        //change state of elements
        foreach (var item in storyQuestElements)
        {
            // Hidden slots are checked too, against the ID they last showed.
            item.Button.isEnabled = shownStoryQuestID != item.ID;
        }
    }

    public void ShowInfo(int storyQuestID)
    {
        // Looks the ID up in the full quest list, not the filtered one; an unknown ID does
        // nothing.
        StoryQuestManager.StoryQuest quest = StoryQuestManager.ActualStoryQuests.Find((obj) => { return obj.QuestID == storyQuestID; });
        if (quest != null)
        {
            ShowInfo(quest);
        }
    }

    public void ShowInfo(StoryQuestManager.StoryQuest storyQuest)
    {
        if (storyQuest != null)
        {
            //set state of outer list 
            shownStoryQuestID = storyQuest.QuestID;
            // Only the button states change here; the slots are not re-paged, so the current page
            // stays as it is.
            foreach (var item in storyQuestElements)
            {
                item.Button.isEnabled = shownStoryQuestID != item.ID;
            }

            //set texts
            labelDisplayHead.text = TranslationManager.GetTranslation("storyQuest_questHead_" + storyQuest.QuestID);
            labelDisplayDesc.text = TranslationManager.GetTranslation("storyQuest_questDesc_" + storyQuest.QuestID);

            //show task elements
            for (int i = 0; i < taskElements.Count; i++)
            {
                // Extra task slots are hidden. A quest with more tasks than slots shows only the
                // first ones.
                if (i < storyQuest.Elements.Count)
                {
                    taskElements[i].gameObject.SetActive(true);
                    taskElements[i].Initialize(storyQuest.Elements[i]);
                }
                else
                {
                    taskElements[i].gameObject.SetActive(false);
                }
            }

            //move item rewards
            transformRewardDisplay.localPosition = new Vector3(0, -70 * (storyQuest.Elements.Count - 1), 0);

            //show item rewards
            bool money = false;
            bool diamond = false;
            bool exp = false;
            // The reward block above moves down 70 units for each task after the first (3 tasks
            // give y = -140). Slots are filled with items first, then one slot each for coins,
            // diamonds and exp when they are positive. Example: 2 items, 50 coins, no diamonds, 10
            // exp and 5 slots give items, items, coins, exp, hidden.
            for (int i = 0; i < itemRewards.Count; i++)
            {
                if (storyQuest.RewardItems != null && i < storyQuest.RewardItems.Count)
                {
                    //item have
                    itemRewards[i].gameObject.SetActive(true);
                    itemRewards[i].Initialize(storyQuest.RewardItems[i]);
                }
                else if (!money && storyQuest.RewardMoney > 0)
                {
                    //coins
                    itemRewards[i].gameObject.SetActive(true);
                    money = true;
                    itemRewards[i].Initialize("upcoin", storyQuest.RewardMoney);
                }
                else if (!diamond && storyQuest.RewardDiamonds > 0)
                {
                    //diamonds
                    itemRewards[i].gameObject.SetActive(true);
                    diamond = true;
                    itemRewards[i].Initialize("Diamant", storyQuest.RewardDiamonds);
                }
                else if (!exp && storyQuest.RewardExp > 0)
                {
                    itemRewards[i].gameObject.SetActive(true);
                    exp = true;
                    itemRewards[i].Initialize("Level", storyQuest.RewardExp);
                }
                else
                {
                    itemRewards[i].gameObject.SetActive(false);
                }
            }

            // Returns the scroll view to its start after the content has changed size.
            displayScrollView.ResetPosition();
        }
    }

    #region callbacks

    public void OnChangePage()
    {
        // Changing the page keeps the filter and the selection.
        page = inputPage.ActualValue;
        ShowElements();
    }

    public void OnClickClose()
    {
        GameManager.CloseOpenWindow();
    }

    public void OnClickToggleActiveQuests()
    {
        // Rebuilding only on a real change avoids an unneeded jump back to page 1.
        if (toggleActiveQuests.value != showOnlyActive)
        {
            showOnlyActive = toggleActiveQuests.value;
            UpdateElements();
        }
    }

    #endregion
}
