/*
 * Controls an obstacle's visibility and its timer or finished display. The obstacle is shown only
 * inside an extension that is owned or has an owned neighbour, which is rechecked on start and on
 * Extend. On Production, the matching obstacle event decides between a countdown display and a
 * clickable finished display, and OnDestroy removes both.
 */
using System.Collections.Generic; // Dictionary
using System.Linq; // LINQ Queries

using UnityEngine;

public class BuildingObstacle : Building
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

    public override void LateStart()
    {
        ChangeActiveState();
    }

    public override void ChangeState(BuildingActionState buildingState)
    {
        if (buildingState == BuildingActionState.Extend)
        {
            ChangeActiveState();
        }
        else if (buildingState == BuildingActionState.Production)
        {
            ChangeObjectInfoDisplay();
        }
    }

    private void ChangeActiveState()
    {
        gameObject.SetActive(ExtensionManager.Extensions.Exists(obj =>
        {
            // StartPos is inclusive and EndPos exclusive: with an extension from (0,0) to (10,10),
            // coords (9,5) are inside and (10,5) are not.
            return (obj.Data.Owned || obj.Data.HasOwnedNeighbour) && data.Coords.x >= obj.Data.StartPos.x && data.Coords.x < obj.Data.EndPos.x &&
                data.Coords.y >= obj.Data.StartPos.y && data.Coords.y < obj.Data.EndPos.y;
        }));
    }

    private void ChangeObjectInfoDisplay()
    {
        ObstacleManager.ObstacleEvent obstacleEvent = ObstacleManager.ObstacleEvents.Find(obj =>
        {
            return obj.BuildingID == data.ID.Value;
        });

        // Without an event for this building, both displays stay as they are.
        if (obstacleEvent != null)
        {
            // A duration above zero shows the countdown; zero or less switches to the finished
            // display.
            SetTimeDisplay(obstacleEvent.Duration > 0);
            SetFinishedDisplay(obstacleEvent.Duration <= 0);

            if (timeDisplay != null)
            {
                // The remaining duration is truncated to whole units for the timer, e.g. 12.8
                // shows 12.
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
                // The tween plays only when the time display is first created.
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
    /// Removes any remaining displays when the obstacle object is destroyed.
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
                // The button calls this object's Action method by name.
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
