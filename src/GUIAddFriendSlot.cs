using UnityEngine;

/// <summary>
/// GUI class for the confirmation to buy another friend slot.
/// </summary>
public class GUIAddFriendSlot : GUIBase
{
    /// <summary>
    /// The label displaying the price of the slot.
    /// </summary>
    [SerializeField]
    private UILabel labelPrice;

    public override void Open()
    {
        base.Open();

        labelPrice.text = RelationsManager.SlotPrice.ToString();
    }

    /// <summary>
    /// Handles the buy button; RelationsManager checks the diamonds.
    /// </summary>
    public void OnClickBuy()
    {
        RelationsManager.AddFriendSlotConfirmation();

        Close();
    }
}
