/*
 * Popup whose Initialize opens it and puts the given player name into the %%VARIABLE%% placeholder
 * of the translated visit-completed description.
 */
using UnityEngine;

public class GUIVisitFriendCompleted : GUIBase {
    //--- Editor Properties ---------------------------

    [SerializeField]
    private UILabel labelDescription;

    #region Open & Close

    public void Initialize(string playerName)
    {
        Open();

        labelDescription.text = TranslationManager.GetTranslation("popup_visitFriendCompleted_desc").
            Replace("%%VARIABLE%%", playerName);
    }

    #endregion
}
