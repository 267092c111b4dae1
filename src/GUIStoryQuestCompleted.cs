/*
 * Popup for a completed story quest. Initialize opens it, puts the quest title into the
 * description in place of %%VARIABLE%% and fills the reward slots in the same order as the quest
 * window. Closing it by any route claims the unrewarded quests before the base close runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIStoryQuestCompleted : GUIBase
{
    [SerializeField]
    private List<GUIItemCount> items;

    [SerializeField]
    private UILabel labelDescription;

    public void Initialize(StoryQuestManager.StoryQuest storyQuest)
    {
        // Opens first and fills the labels and slots afterwards.
        Open();
        labelDescription.text = TranslationManager.GetTranslation("popup_storyQuest_desc").Replace("%%VARIABLE%%", TranslationManager.GetTranslation("storyQuest_questHead_" + storyQuest.QuestID.ToString()));

        bool money = false;
        bool diamond = false;
        bool exp = false;
        // Items fill the slots first, then coins, diamonds and exp take one slot each when
        // positive; leftover slots are hidden. If there are fewer slots than rewards, the later
        // rewards are not shown.
        for (int i = 0; i < items.Count; i++)
        {
            if (storyQuest.RewardItems != null && i < storyQuest.RewardItems.Count)
            {
                items[i].gameObject.SetActive(true);
                items[i].Initialize(storyQuest.RewardItems[i]);
            }
            else if (!money && storyQuest.RewardMoney > 0)
            {
                items[i].gameObject.SetActive(true);
                money = true;
                items[i].Initialize("upcoin", storyQuest.RewardMoney);
            }
            else if (!diamond && storyQuest.RewardDiamonds > 0)
            {
                items[i].gameObject.SetActive(true);
                diamond = true;
                items[i].Initialize("Diamant", storyQuest.RewardDiamonds);
            }
            else if (!exp && storyQuest.RewardExp > 0)
            {
                items[i].gameObject.SetActive(true);
                exp = true;
                items[i].Initialize("Level", storyQuest.RewardExp);
            }
            else
            {
                items[i].gameObject.SetActive(false);
            }
        }
    }

    public override void Close()
    {
        // Because this sits in Close, the claim runs however the popup is dismissed.
        StoryQuestManager.ClaimUnrewardedQuests();
        base.Close();
    }
}
