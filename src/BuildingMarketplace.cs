/*
 * Shows a collect-money display above a marketplace whenever its ID is listed as holding money,
 * and removes it with a tween otherwise. While a visited friend ID is set, the display is shown at
 * start regardless of that list.
 */
using System.Collections.Generic; // Dictionary
using System.Linq; // LINQ Queries
using UnityEngine;
 
public class BuildingMarketplace : BuildingMoveable
{
    #region Enums & Structs



    #endregion

    #region Unity Editor



    #endregion

    #region Events



    #endregion

    #region Properties



    #endregion

    #region Methods

    #region Unity Methods



    #endregion

    #region Custom Methods

    public override void LateStart()
    {
        // With a visited friend ID set, the display is shown without checking the money list.
        if (GameManager.ActualVisitedFriendID != null)
        {
            SetFinishedDisplay(true);
        }
        else
        {
            ChangeState(BuildingActionState.Production);
        }
    }

    public override void ChangeState(BuildingActionState buildingState)
    {
        if (buildingState == BuildingActionState.Production)
        {
            // A null list counts as holding no money, so the display is hidden.
            SetFinishedDisplay(MarketplaceManager.MoneyContainingMarketplaces != null &&
                MarketplaceManager.MoneyContainingMarketplaces.Exists(obj => obj == Data.ID.Value));
        }
    }

    protected override void SetFinishedDisplay(bool setActive)
    {
        if (setActive)
        {
            if (finishedDisplay == null)
            {
                finishedDisplay = ObjectInfoDisplayManager.CreateGetMoneyDisplay(transform);
                // The button calls this object's Action method by name, and the display floats
                // 1.25 units above the building.
                finishedDisplay.ChangeButtonEvent(new EventDelegate(this, "Action"));
                finishedDisplay.SetMoveAction(new Vector3(0, 1.25f, 0), 1, false);
            }
        }
        else if (finishedDisplay != null)
        {
            PlayTween();
            ObjectInfoDisplayManager.DestroyDisplay(finishedDisplay);
        }
    }

    #endregion

    #region Coroutines



    #endregion

    #endregion
}
