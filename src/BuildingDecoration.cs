/*
 * Updates a placed decoration's floating buttons when production state changes. ChangeAppearance
 * finds the decoration by building ID and shows a finished button once its timer has run out. A
 * refillable decoration also gets a separate refill button once all its cycles are used, and both
 * buttons call Action.
 */
using UnityEngine;

public class BuildingDecoration : BuildingMoveable
{
    private UIObjectInfoDisplay refillDisplay;

    public override void ChangeState(BuildingActionState buildingState)
    {
        if (buildingState == BuildingActionState.Production)
        {
            ChangeAppearance();
        }
    }

    private void ChangeAppearance()
    {
        DecorationManager.Decoration decoration = DecorationManager.Decorations.Find(obj => obj.BuildingID == data.ID);

        if (decoration is DecorationManager.RefillableDecoration)
        {
            DecorationManager.RefillableDecoration refillableDec = decoration as DecorationManager.RefillableDecoration;

            // Example: CyclesMax 3, Cycles 2 and Duration 0 shows the finished button. Cycles 3
            // hides it and shows the refill button instead.
            SetFinishedDisplay(refillableDec.Cycles < refillableDec.CyclesMax && refillableDec.Duration <= 0);
            SetRefillDisplay(refillableDec.Cycles >= refillableDec.CyclesMax);
        }
        else
        {
            SetFinishedDisplay(decoration.Duration <= 0);
        }
    }

    private void SetRefillDisplay(bool setActive)
    {
        if (setActive)
        {
            if (refillDisplay == null)
            {
                // The refill button reuses the task-finished display look.
                refillDisplay = ObjectInfoDisplayManager.CreateTaskFinishedDisplay(transform);

                refillDisplay.ChangeButtonEvent(new EventDelegate(this, "Action"));

                refillDisplay.SetMoveAction(new Vector3(0f, 1.25f, 0f), 1f);
            }
        }
        else
        {
            if (refillDisplay != null)
            {
                PlayTween();
                ObjectInfoDisplayManager.DestroyDisplay(refillDisplay);
            }
        }
    }

    protected override void SetFinishedDisplay(bool setActive)
    {
        if (setActive)
        {
            if (finishedDisplay == null)
            {
                // Created once and reused for as long as it exists.
                finishedDisplay = ObjectInfoDisplayManager.CreateDecorationFinishedDisplay(transform);

                finishedDisplay.ChangeButtonEvent(new EventDelegate(this, "Action"));

                finishedDisplay.SetMoveAction(new Vector3(0f, 1.25f, 0f), 1f);
            }
        }
        else
        {
            if (finishedDisplay != null)
            {
                PlayTween();
                ObjectInfoDisplayManager.DestroyDisplay(finishedDisplay);
            }
        }
    }
}
