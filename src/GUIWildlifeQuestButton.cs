/*
 * Quest button that hides itself on Awake. UpdateButton shows it only while a current wildlife
 * quest exists whose StartTime has reached zero, and clicking it opens the quest info window.
 */
using UnityEngine;

public class GUIWildlifeQuestButton : MonoBehaviour {
    //--- Methods -------------------------

    #region Unity events

    void Awake ()
    {
        gameObject.SetActive(false);
    }

    public void UpdateButton()
    {
        gameObject.SetActive(WildlifeQuestManager.ActualWildlifeQuest != null && WildlifeQuestManager.ActualWildlifeQuest.StartTime <= 0f);
    }

    #endregion

    #region Action events

    public void OnClickOpenQuest()
    {
        GameManager.GetGUIElement(typeof(GUIWildlifeQuestInfo)).Open();
    }

    #endregion
}
