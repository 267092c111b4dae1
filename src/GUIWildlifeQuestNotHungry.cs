/*
 * Popup telling the player the animal is not hungry yet. It shows the time until feeding starts
 * and the feeding count, set on Open and then rebuilt about once per second by Update through the
 * same timer pattern as the feed window.
 */
using UnityEngine;

public class GUIWildlifeQuestNotHungry : GUIBase {
    //--- EditorProperties --------------------

    [SerializeField]
    private UILabel labelDescription;

    //--- Fields --------------------------

    private float timer;

    //--- Methods -------------------

    #region Open & Close

    public override void Open()
    {
        base.Open();

        SetText();
        timer = 0f;
    }

    #endregion

    #region Helper methods

    private void SetText()
    {
        // The start time is clamped to 0 and truncated to whole seconds. %%VARIABLE%% receives the
        // time and %%VARIABLE2%% the feeding count.
        int timeFeedingStart = WildlifeQuestManager.ActualWildlifeQuest.TimeFeedingStart > 0f ?
            (int)WildlifeQuestManager.ActualWildlifeQuest.TimeFeedingStart : 0;
        string timeString = TranslationManager.GetTranslation("wildlifeQuestNotHungry_desc").
            Replace("%%VARIABLE%%", TimeAddon.ConvertSecondsToTimeString(timeFeedingStart, TimeAddon.TimeFormatOptions.HoursMinutesSeconds));
        labelDescription.text = timeString.Replace("%%VARIABLE2%%", WildlifeQuestManager.ActualWildlifeQuest.FeedingCount.ToString());
    }

    #endregion

    #region Unity events

    void Update()
    {
        timer += Time.deltaTime;

        if (timer >= 1f)
        {
            SetText();
            timer = 0f;
        }
    }

    #endregion
}
