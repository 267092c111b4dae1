/*
 * Shows a countdown or a clickable finished display for a ruin, chosen on each Production state
 * change from the obstacle event with this building's ID. OnDestroy removes both displays.
 */
using System.Collections.Generic; // Dictionary
using System.Linq; // LINQ Queries

using UnityEngine;

public class BuildingRuin : Building
{
    #region Enums & Structs

    #endregion

    #region Unity Editor

    #endregion

    #region Events

    #endregion

    #region Properties

    private UIObjectInfoDisplay timeDisplay;

    #endregion

    #region Methods

    #region Unity Methods

    #endregion

    #region Custom Methods

    public override void ChangeState(BuildingActionState buildingState)
    {
        if (buildingState == BuildingActionState.Production)
        {
            ChangeObjectInfoDisplay();
        }
    }

    private void ChangeObjectInfoDisplay()
    {
        // With no matching event, neither display is changed.
        ObstacleManager.ObstacleEvent obstacleEvent = ObstacleManager.ObstacleEvents.Find(obj =>
        {
            return obj.BuildingID == data.ID.Value;
        });

        if (obstacleEvent != null)
        {
            // A positive duration shows the timer and zero or negative shows the finished display,
            // so exactly one of the two is requested.
            SetTimeDisplay(obstacleEvent.Duration > 0);
            SetFinishedDisplay(obstacleEvent.Duration <= 0);

            if (timeDisplay != null)
            {
                // The timer receives the duration truncated to an int, e.g. 4.9 shows 4.
                timeDisplay.ChangeTimer((int)obstacleEvent.Duration);
            }
        }
    }

    private void SetTimeDisplay(bool setActive)
    {
        if (setActive)
        {
            if (timeDisplay == null)
            {
                // The tween plays only when the time display is created, not on later updates.
                PlayTween();
                timeDisplay = ObjectInfoDisplayManager.CreateTimeDisplay(transform);
                timeDisplay.SetMoveAction(new Vector3(0, 1.25f, 0), 1, false);
            }
        }
        else if (timeDisplay != null)
        {
            ObjectInfoDisplayManager.DestroyDisplay(timeDisplay);
        }
    }

    /// <summary>
    /// Displays are removed when the ruin object is destroyed, so none outlive it.
    /// </summary>
    private void OnDestroy()
    {
        if (finishedDisplay)
            ObjectInfoDisplayManager.DestroyDisplay(finishedDisplay);

        if (timeDisplay)
            ObjectInfoDisplayManager.DestroyDisplay(timeDisplay);
    }

    protected override void SetFinishedDisplay(bool setActive)
    {
        if (setActive)
        {
            if (finishedDisplay == null)
            {
                finishedDisplay = ObjectInfoDisplayManager.CreateObstacleFinishedDisplay(transform);
                // The button calls this object's Action method by name, and the display floats
                // 1.25 units above the ruin.
                finishedDisplay.ChangeButtonEvent(new EventDelegate(this, "Action"));
                finishedDisplay.SetMoveAction(new Vector3(0, 1.25f, 0), 1, false);
            }
        }
        else if (finishedDisplay != null)
        {
            ObjectInfoDisplayManager.DestroyDisplay(finishedDisplay);
        }
    }
    #endregion

    #region Coroutines

    #endregion

    #endregion
}
