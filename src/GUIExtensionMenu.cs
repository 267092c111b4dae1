/*
 * Shows what an area extension costs as a row of cost slots, and on confirm requests the purchase
 * and closes the open window. Item costs fill the first slots. Then one slot goes to money and one
 * to coins, each only if above zero. Any slots left over are hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GUIExtensionMenu : GUIBase
{
	[SerializeField] private UIButton buttonExtend;
	[SerializeField] private List<GUIItemCost> itemCost;
	
	public void Initialize(List<ProductionManager.Item> toolCost, int moneyCost, int coinCost)
	{
		bool isValid = true;
		for(int i = 0; i < itemCost.Count; ++i)
		{
			if(i < toolCost.Count)
			{
				itemCost[i].gameObject.SetActive(true);
				// The player's stock is looked up in ProductionManager.Items by the cost entry's
				// ID and compared with the required amount.
				isValid &= itemCost[i].Initialize("Icon_" + toolCost[i].ID, ProductionManager.Items.Find(obj => obj.ID == toolCost[i].ID).Amount, toolCost[i].Amount);
			}
			else if(moneyCost > 0)
			{
				itemCost[i].gameObject.SetActive(true);
				isValid &= itemCost[i].Initialize("upcoin", GameManager.Player.Money, moneyCost);
				// Zeroing moneyCost means money fills only one slot, so the next slot moves on to
				// coins or is hidden. For example, two tool costs, money 50 and coins 5 in four
				// slots fill slots 0 and 1 with tools, slot 2 with money and slot 3 with coins.
				moneyCost = 0;
			}
			else if(coinCost > 0)
			{
				itemCost[i].gameObject.SetActive(true);
				isValid &= itemCost[i].Initialize("Diamant", GameManager.Player.Coins, coinCost);
				coinCost = 0;
			}
			else
			{
				itemCost[i].gameObject.SetActive(false);
				continue;
			}
		}
	}
	
	public void OnClickClose()
	{
		GameManager.CloseOpenWindow();
	}
	
	public void OnClickExtend()
	{
		ExtensionManager.BuyAreaRequest();
		OnClickClose();
	}
}
