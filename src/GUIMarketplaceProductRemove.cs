/*
 * Shows the item held in the current marketplace slot with its fill level, price and removal fee,
 * and sends the removal request on confirm.
 */
using UnityEngine;

public class GUIMarketplaceProductRemove : GUIBase
{
	[SerializeField] private UISprite spriteIcon;
	[SerializeField] private UILabel labelAmount;
	[SerializeField] private UILabel labelPrice;
	[SerializeField] private UILabel labelDescription;

	public override void Open()
	{
		// Opens only when the current slot holds an item. Otherwise the window stays closed and
		// its labels are not updated.
		if(MarketplaceManager.ActualMarketplaceSlot != null && MarketplaceManager.ActualMarketplaceSlot.Item != null)
		{
			base.Open();
			spriteIcon.spriteName = "Icon_" + MarketplaceManager.ActualMarketplaceSlot.Item.ID;
			labelAmount.text = MarketplaceManager.ActualMarketplaceSlot.Item.Amount + "/"
				+ MarketplaceManager.ActualMarketplaceSlot.Capacity;
			labelPrice.text = MarketplaceManager.ActualMarketplaceSlot.Item.Price.ToString();
			// The fee uses the same rule as the insertion charge: price times InsertionCharge,
			// rounded up.
			int removeFee = Mathf.CeilToInt(MarketplaceManager.ActualMarketplaceSlot.Item.Price * MarketplaceManager.InsertionCharge);
			labelDescription.text = TranslationManager.GetTranslation("marketplace_remove_desc").Replace("%%VARIABLE%%", removeFee.ToString());
		}
	}
	
    public void OnClickRemove()
    {
        MarketplaceManager.RemoveProductRequest();
        Close();
    }
}
