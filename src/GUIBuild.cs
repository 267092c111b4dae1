using UnityEngine;

/// <summary>
/// GUI class for the build mode: rotate or demolish the selected building, drop the selection, or
/// leave the build mode.
/// </summary>
public class GUIBuild : GUIBase
{
    /// <summary>
    /// The button rotating the selected building.
    /// </summary>
    [SerializeField]
    private UIButton buttonRotate;

    /// <summary>
    /// The button demolishing the selected building.
    /// </summary>
    [SerializeField]
    private UIButton buttonDelete;

    /// <summary>
    /// Enables the buttons that act on the selected building.
    /// </summary>
    public void EnableButtons()
    {
        this.buttonRotate.isEnabled = true;
        this.buttonDelete.isEnabled = true;
    }

    /// <summary>
    /// Disables the buttons that act on the selected building, while none is selected.
    /// </summary>
    public void DisableButtons()
    {
        this.buttonRotate.isEnabled = false;
        this.buttonDelete.isEnabled = false;
    }

    /// <summary>
    /// Handles the rotate button.
    /// </summary>
    public void OnClickRotate()
    {
        GameManager.BuildModeRotate();
    }

    /// <summary>
    /// Handles the demolish button: asks the refund amount, which opens the confirmation.
    /// </summary>
    public void OnClickDelete()
    {
        BuildingManager.GetDeleteRefundAmount();
    }

    /// <summary>
    /// Handles the cancel button: puts the selected building back where it was last placed and
    /// forgets the shop entry it was bought as.
    /// </summary>
    public void OnClickCancel()
    {
        GameManager.BuildModeCancel();
        ShopManager.CancelItem();
        this.DisableButtons();
    }

    /// <summary>
    /// Handles the close button: leaves the build mode.
    /// </summary>
    public void OnClickClose()
    {
        GameManager.CloseOpenWindow();
    }
}
