using UnityEngine;

/// <summary>
/// GUI class for the confirmation to buy another customer slot at the trading post.
/// </summary>
public class GUIAddQuestSlot : GUIBase
{
    /// <summary>
    /// The label displaying the price of the slot.
    /// </summary>
    [SerializeField]
    private UILabel labelPrice;

    /// <summary>
    /// Opens the menu with the current slot price.
    /// </summary>
    public void Initialize()
    {
        this.Open();

        this.labelPrice.text = TradingManager.SlotCost.ToString();
    }

    /// <summary>
    /// Handles the buy button; TradingManager checks the diamonds.
    /// </summary>
    public void OnClickBuy()
    {
        TradingManager.AddQuestSlotRequest();

        this.Close();
    }
}
