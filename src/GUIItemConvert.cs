/*
 * Popup for converting stock of an item. It shows the item count and the reward for one item and
 * for all of them, lets the player pick an amount, and sends a donate request for that amount.
 * Data is the stock entry with the item's ID, or the passed item when none exists. The static
 * labels use the passed item, while the live preview and the request use Data.
 */
using UnityEngine;

public class GUIItemConvert : GUIBase
{	
	[SerializeField] private UILabel labelHeader;
	
	// convert info
	[SerializeField] private UISprite spriteInfoIcon;
	[SerializeField] private UILabel labelInfoHead;
	[SerializeField] private UILabel labelItemCount;
	[SerializeField] private UILabel labelInfoValueOneItem;
	[SerializeField] private UILabel labelInfoValueAllItems;
	[SerializeField] private UILabel labelInfoItemCount;

	// convert
	[SerializeField] private UILabel labelConvertHead;
	[SerializeField] private UISprite spriteConvertIcon;
	[SerializeField] private UILabel labelConvertExpCount;
	[SerializeField] private UINumberInput inputItemAmount;
	
	public ProductionManager.Item Data{ get; private set; }
		
	public void Initialize(ProductionManager.Item item)
	{
		Open();
		Data = ProductionManager.Items.Find(obj => obj.ID == item.ID) ?? item;
		
		spriteInfoIcon.spriteName = "Icon_" + item.ID;
		spriteConvertIcon.spriteName = "Icon_" + item.ID;
		
		labelHeader.text = TranslationManager.GetTranslation(item.IsSilo ? "itemConvert_headSilo" : "itemConvert_head");
		labelItemCount.text = TranslationManager.GetTranslation(item.Name) + " (" + item.Amount + "x)";
		
		labelInfoHead.text = TranslationManager.GetTranslation(item.IsSilo ? "itemConvert_infoSilo" : "itemConvert_info");
		labelConvertHead.text = TranslationManager.GetTranslation(item.IsSilo ? "itemConvert_convertSilo" : "itemConvert_convert");
		
		labelInfoItemCount.text = item.Amount + "x";
		// Rewards are floored. For example, a TrashReward of 2.5 with 3 items shows 2 for one item
		// and 7 for all.
		labelInfoValueOneItem.text = Mathf.Floor(item.TrashReward).ToString();
		labelInfoValueAllItems.text = Mathf.Floor(item.TrashReward * item.Amount).ToString();
		
		// For a crop that is not in any production, the upper value passed is one less than the
		// amount owned, or all three values are zero when at most one is owned. Otherwise the full
		// amount is used.
		if(Data.Category == "crop" && !ProductionManager.Productions.Exists(obj => obj.ItemID == item.ID))
		{
			if(item.Amount <= 1)
			{
				inputItemAmount.Initialize(new EventDelegate(this, "OnChangeValue"), 0, 0, 0);
			}
			else
			{
				inputItemAmount.Initialize(new EventDelegate(this, "OnChangeValue"), 1, item.Amount - 1, 1);
			}
		}
		else
		{
			inputItemAmount.Initialize(new EventDelegate(this, "OnChangeValue"), 1, item.Amount, 1);
		}
		
		// Runs the preview once so the label matches the starting value before any change event.
		OnChangeValue();
	}
	
	void OnChangeValue()
	{
		// Shows the floored product of the chosen amount and Data's reward per item.
		labelConvertExpCount.text =  Mathf.Floor(inputItemAmount.ActualValue * Data.TrashReward).ToString();
	}
	
	public void OnClickDonate()
	{
		ProductionManager.DonateItemRequest(Data.ID, inputItemAmount.ActualValue);
		Close();
	}
}
