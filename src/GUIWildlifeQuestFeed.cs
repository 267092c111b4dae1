/*
 * Feeding window for the current wildlife quest. Open lists the quest's item costs against the
 * player's stock and writes the remaining feeding time. Update refreshes that text once per second
 * through a shared timer and closes the window when feeding time is nearly over. Feed closes the
 * window and sends the feed request.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIWildlifeQuestFeed : GUIBase {
    //--- Editor Properties ---------------------

    [SerializeField]
    private List<GUIItemCost> itemCostElements;
    [SerializeField]
    private UILabel labelDescTimeRemaining;

    //--- Fields ------------------

    private float timer;

    //--- Methods ------------------------------

    #region Open & close

    public override void Open()
    {
        base.Open();

        for (int i = 0; i < itemCostElements.Count; i++)
        {
            GUIItemCost guiElement = itemCostElements[i];
            
            // Slot i shows quest cost i with the player's current amount of that item. Extra slots
            // are hidden.
            if (i < WildlifeQuestManager.ActualWildlifeQuest.ItemCosts.Count)
            {
                guiElement.gameObject.SetActive(true);
                ProductionManager.Item itemCost = WildlifeQuestManager.ActualWildlifeQuest.ItemCosts[i];
                ProductionManager.Item actualItem = ProductionManager.Items.Find(obj => obj.ID == itemCost.ID);
                guiElement.Initialize("Icon_" + itemCost.ID, actualItem.Amount, itemCost.Amount);
            }
            else
            {
                guiElement.gameObject.SetActive(false);
            }
        }

        // The text is written at once and the timer is reset, so the next refresh comes one second
        // after opening.
        SetText();
        timer = 0f;
    }

    #endregion

    #region Action events

    public void OnClickFeed ()
    {
        Close();

        WildlifeQuestManager.FeedAnimalRequest(false);
    }

    #endregion

    #region Helper methods

    private void SetText()
    {
        // Negative times are clamped to 0 and fractions are dropped. For example, 75.8 shows as 75
        // seconds and -3 as 0.
        int timeFeedingEnd = WildlifeQuestManager.ActualWildlifeQuest.TimeFeedingEnd > 0f ?
            (int)WildlifeQuestManager.ActualWildlifeQuest.TimeFeedingEnd : 0;
        labelDescTimeRemaining.text = TranslationManager.GetTranslation("wildlifeQuestFeed_time").
            Replace("%%VARIABLE%%", TimeAddon.ConvertSecondsToTimeString(timeFeedingEnd, TimeAddon.TimeFormatOptions.HoursMinutesSeconds));
    }
    #endregion

    #region Unity events

    void Update ()
    {
        timer += Time.deltaTime;

        // The timer limits text rebuilding to about once per second instead of every frame.
        if (timer >= 1f)
        {
            SetText();
            timer = 0f;
        }

        // This check runs every frame, so the window closes as soon as one second or less of
        // feeding time remains.
        if (WildlifeQuestManager.ActualWildlifeQuest.TimeFeedingEnd <= 1f)
        {
            Close();
        }
    }

    #endregion
}
