/*
 * Lets the player pick how many units of a stored item to list on the marketplace and at what
 * price tier, then sends the listing. Initialize opens the window, sets the allowed amount range
 * and selects the default price toggle. OnChangeValues runs on every amount or toggle change and
 * stores the computed price, which OnClickInsert later sends.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIMarketplaceProductInsert : GUIBase
{ 
	[SerializeField] private List<UIToggle> togglePrices;
	[SerializeField] private UINumberInput inputItemAmount;
	[SerializeField] private UILabel labelChargeAmount;
	[SerializeField] private UILabel labelItem;
	[SerializeField] private UILabel labelPrice;
	[SerializeField] private UISprite spriteItem;

    private ProductionManager.Item data;
    private int price;

    public void Initialize(ProductionManager.Item item)
    {
        Open();
		data = item;
        labelItem.text = TranslationManager.GetTranslation(item.Name) + " (" + item.Amount + "x)";
		spriteItem.spriteName = "Icon_" + item.ID;

		// For a crop with no running production of that item, the upper bound passed is one less
		// than the stock, so one unit stays back. With one or no unit in stock, all three values
		// are zero.
		if (item.Category == "crop" && !ProductionManager.Productions.Exists(obj => obj.ItemID == item.ID))
		{
			if (item.Amount <= 1)
				inputItemAmount.Initialize(new EventDelegate(this, "OnChangeValues"), 0, 0, 0);
			else
				inputItemAmount.Initialize(new EventDelegate(this, "OnChangeValues"), 1, item.Amount - 1, 1);
		}
		else
			inputItemAmount.Initialize(new EventDelegate(this, "OnChangeValues"), 1, item.Amount, 1);
		
		// Needs at least one toggle marked startsActive. OnChangeValues is called directly
		// afterwards so the labels are filled before any user input.
		togglePrices.Find(obj => obj.startsActive).value = true;
		OnChangeValues();
    }

	public void OnChangeValues()
	{
		// The active toggle's position picks the markup: index 0 gives -10%, 2 gives 0%, 4 gives
		// +10%.
		int index = togglePrices.FindIndex(obj => obj.value);
		float variationValue = -0.1f + 0.05f * index;
		// Example: ItemPrice 3 and amount 5 give cost 15. Toggle 4 adds 1.5, so 16.5 rounds to a
		// price of 17.
		float cost = data.ItemPrice * inputItemAmount.ActualValue;
		float difference = cost * variationValue;
		price = RoundHalfUp(cost + difference);

		labelPrice.text = price.ToString();
		// The charge is rounded up. With an InsertionCharge of 0.1, a price of 17 gives 1.7, shown
		// as 2.
		int chargeAmount = Mathf.CeilToInt(price * MarketplaceManager.InsertionCharge);
		labelChargeAmount.text = chargeAmount.ToString();
	}

    public void OnClickInsert()
    {
        // Sends the price from the last OnChangeValues call, which also ran in Initialize.
        MarketplaceManager.InsertProductRequest(data, inputItemAmount.ActualValue, price);
        Close();
        // The product selection window that led here is closed as well, so the player goes
        // straight back to the marketplace.
        GameManager.GetGUIElement(typeof(GUIMarketplaceProductSelection)).Close();
    }
	
	/// <summary>
	/// Rounds a fraction of exactly .5 upwards: 16.5 gives 17 and 16.4 gives 16.
	/// </summary>
	private int RoundHalfUp(float val)
	{
		float decimalPlaces = val - Mathf.Floor(val);
		return decimalPlaces < 0.5f ? Mathf.FloorToInt(val) : Mathf.CeilToInt(val);	
	}
}
