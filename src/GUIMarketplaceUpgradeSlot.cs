/*
 * Shows the capacity gain and the costs of upgrading the current marketplace slot, and sends the
 * upgrade request on confirm.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIMarketplaceUpgradeSlot : GUIBase
{
	[SerializeField] private UISimpleBar barCapacity;
	[SerializeField] private UILabel labelCapacityIncrease;
	[SerializeField] private List<GUIItemCost> itemCostElements;

	public override void Open()
	{
		// Opens only when the current slot has an upgrade capacity above zero.
		if(MarketplaceManager.ActualMarketplaceSlot != null && MarketplaceManager.ActualMarketplaceSlot.UpgradeNewCapacity > 0)
		{
			base.Open();
			// The bar is scaled to the new capacity and filled with the amount now stored, or 0
			// for an empty slot.
			barCapacity.MaxValue = MarketplaceManager.ActualMarketplaceSlot.UpgradeNewCapacity;
			barCapacity.CurrentValue = MarketplaceManager.ActualMarketplaceSlot.Item != null ? 
				MarketplaceManager.ActualMarketplaceSlot.Item.Amount : 0;
			// Example: capacity 20 and upgrade capacity 30 show "+10".
			int capacityIncrease = MarketplaceManager.ActualMarketplaceSlot.UpgradeNewCapacity - MarketplaceManager.ActualMarketplaceSlot.Capacity;
			labelCapacityIncrease.text = "+" + capacityIncrease;

			bool isMoneyCostSet = false;
			bool isCoinsCostSet = false;
			// The cost elements are filled in order: item costs first, then one money entry, then
			// one coins entry. Remaining elements are hidden. With 2 item costs, money only and 5
			// elements, elements 0–1 show items, 2 shows money and 3–4 are hidden.
			for (int i = 0; i < itemCostElements.Count; i++)
			{
				if (i < MarketplaceManager.ActualMarketplaceSlot.UpgradeCostItems.Count)
				{
					ProductionManager.Item item = MarketplaceManager.ActualMarketplaceSlot.UpgradeCostItems[i];
					itemCostElements[i].gameObject.SetActive(true);
	    			// Passes the player's current stock of that item, then the amount the upgrade
	    			// needs.
	    			itemCostElements[i].Initialize("Icon_" + item.ID, ProductionManager.GetItem(item.ID).Amount, item.Amount);
				}
				else if (MarketplaceManager.ActualMarketplaceSlot.UpgradeCostMoney > 0 && !isMoneyCostSet)
				{
					isMoneyCostSet = true;
					itemCostElements[i].gameObject.SetActive(true);
	    			itemCostElements[i].Initialize("upcoin", GameManager.Player.Money, MarketplaceManager.ActualMarketplaceSlot.UpgradeCostMoney);
				}
				else if (MarketplaceManager.ActualMarketplaceSlot.UpgradeCostCoins > 0 & !isCoinsCostSet)
				{
					isCoinsCostSet = true;
					itemCostElements[i].gameObject.SetActive(true);
	    			itemCostElements[i].Initialize("Diamant", GameManager.Player.Coins, MarketplaceManager.ActualMarketplaceSlot.UpgradeCostCoins);
				}
				else
					itemCostElements[i].gameObject.SetActive(false);
			}
		}
	}

	public void OnClickUpgrade()
	{
		MarketplaceManager.UpgradeSlotRequest();
		Close();
	}
}
