/*
 * Slide-in bar shown while visiting another farm, with buttons to return home, open relations and
 * step to the previous or next farm. Each button handler forwards straight to GameManager or
 * RelationsManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIVisitFriendBar : GUIBase {
    //--- Editor Properties -----------------------------------

    [SerializeField]
    private List<UIButton> buttons;
    [SerializeField]
    private UITweener tween;

    //--- Methods ----------------------------------------------

    #region Open & Close

    public override void Open()
    {
        // Open and Close drive the tween and the buttons' enabled state directly. The buttons stay
        // clickable while the bar is shown and stop responding while it slides away.
        tween.PlayForward();
        buttons.ForEach(obj => {obj.enabled=true;});
    }

    public override void Close()
    {
        tween.PlayReverse();
        buttons.ForEach(obj => {obj.enabled=false;});
    }

    #endregion

    #region Button events

    public void OnClickHome ()
    {
        GameManager.GoBackToOwnFarm();
    }

    public void OnClickRelations ()
    {
        RelationsManager.Initialize();
    }

    public void OnClickChangeFarmBackwards ()
    {
        RelationsManager.VisitPreviousFarm();
    }

    public void OnClickChangeFarmForward ()
    {
        RelationsManager.VisitNextFarm();
    }

    #endregion
}
