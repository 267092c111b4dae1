/*
 * Enables the upgrade button only when UpgradeManager has an upgrade for the selected building,
 * and opens the upgrade menu when clicked.
 */
using UnityEngine;

public class GUIUpgradeButton : MonoBehaviour
{
    public UIButton Button;

    public void CheckAvailability()
    {
        // With no building selected, the button keeps its previous state.
        if (GameManager.SelectedBuilding != null)
        {
            bool upgrade = UpgradeManager.GetUpgrade(GameManager.SelectedBuilding.Data.ID.Value) != null;
            Button.isEnabled = upgrade;
        }
    }

    #region callbacks

    public void OnClickUpgrade()
    {
        UpgradeManager.InitializeMenu();
    }

    #endregion
}
