/*
 * Quest start popup. Start sends the start request and Abandon sends the abort request, and either
 * one closes the popup.
 */
using UnityEngine;

public class GUIWildlifeQuestStart : GUIBase {
    //--- Action events

    public void OnClickStart()
    {
        WildlifeQuestManager.StartWildlifeQuestRequest();
        Close();
    }

    public void OnClickAbandon()
    {
        WildlifeQuestManager.AbortQuestRequest();
        Close();
    }
}
