/*
 * Signals trading post activity. On Truck state changes, a collect-money display appears when a
 * truck has arrived with money. On Production changes, a looping tween runs while a customer with
 * no time left passes HasEnoughItemsForQuest.
 */
using System.Collections.Generic; // Dictionary

using UnityEngine;

public class BuildingTradingPost : Building
{
    #region Enums & Structs



    #endregion

    #region Unity Editor



    #endregion

    #region Events

    public static BuildingTradingPost Instance;

    #endregion

    #region Properties



    #endregion

    #region Methods

    #region Unity Methods

    private void Start()
    {
        // Instance is assigned in Start rather than Awake.
        Instance = this;
    }

    #endregion

    #region Custom Methods

    public override void ChangeState(BuildingActionState buildingState)
    {
        if (buildingState == BuildingActionState.Truck)
        {
            // A truck counts as ready when it carries money and its transit duration has reached
            // zero or below.
            SetFinishedDisplay(TradingManager.Trucks.Exists(obj => obj.Money > 0 && obj.TransitDuration <= 0));
        }
        else if (buildingState == BuildingActionState.Production)
        {
            if (TradingManager.Customers.Exists(obj => obj.Duration <= 0 && TradingManager.HasEnoughItemsForQuest(obj)))
            {
                PlayLoopTween();
            }
            else
            {
                StopLoopTween();
            } 
        }
    }

    protected override void SetFinishedDisplay(bool setActive)
    {
        if (setActive)
        {
            if (finishedDisplay == null)
            {
                finishedDisplay = ObjectInfoDisplayManager.CreateGetMoneyDisplay(transform);
                finishedDisplay.ChangeButtonEvent(new EventDelegate(this, "Action"));
                finishedDisplay.SetMoveAction(new Vector3(0, 1.25f, 0), 1, false);
            }
        }
        else if (finishedDisplay != null)
        {
            // The tween plays only when an existing display is removed.
            PlayTween();
            ObjectInfoDisplayManager.DestroyDisplay(finishedDisplay);
        }
    }

    #endregion

    #region Coroutines



    #endregion

    #endregion
}
