/*
 * Popup whose Initialize opens it, inserts the player name into the translated start description
 * and shows the pins remaining once, without refreshing them later.
 */
using UnityEngine;

public class GUIVisitFriendStart : GUIBase {
    //--- Editor Properties ---------------------------

    [SerializeField]
    private UILabel labelDescription;
    [SerializeField]
    private UILabel labelAmount;

    #region Open & Close

    public void Initialize(string playerName)
    {
        Open();

        labelDescription.text = TranslationManager.GetTranslation("popup_visitFriendStart_desc").Replace("%%VARIABLE%%", playerName);
        labelAmount.text = VisitFriendManager.PinsRemaining.ToString();
    }

    #endregion
}
