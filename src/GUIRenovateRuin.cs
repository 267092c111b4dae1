/*
 * Popup for renovating a ruin. Initialize opens it, sets the building icon and description, and
 * fills the fixed cost slots in order: required items first, then the money cost, then the coin
 * cost. Any remaining slots are hidden, and either a level warning or the renovate button is
 * shown. OnClickRenovate calls ObstacleManager.DestroyObstacle and closes the popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIRenovateRuin : GUIBase
{
	[SerializeField] private UISprite spriteIcon;
	[SerializeField] private UILabel labelDescription;
	
	[SerializeField] private UILabel labelWarning;
	
	[SerializeField] private UIButton buttonRenovate;
	[SerializeField] private UILabel labelRenovate;
	
	/// <summary>
	/// Fixed pool of cost slots; costs that exceed its size are not displayed.
	/// </summary>
	[SerializeField] private List<GUIItemCost> items;
	
	public void Initialize(ObstacleManager.ObstacleType obstacleType, BuildingManager.BuildingData buildingData, int requiredLevel)
	{
		Open();
		
		//building icon
		spriteIcon.spriteName = "Icon_b_"+buildingData.Type;
		
		//description
		labelDescription.text = TranslationManager.GetTranslation("popup_renovateRuin_desc")
			.Replace("%%VARIABLE%%", TranslationManager.GetTranslation(buildingData.Name));
		
		//items
		bool usedMoneyItem = false;
		bool usedCoinItem = false;
		// For example, with 5 slots, 2 items, money cost 100 and coin cost 0: slots 0 and 1 show
		// items, slot 2 shows money, and slots 3 and 4 are hidden.
		for(int i = 0; i < items.Count; i++)
		{
			// Reactivated first, because a slot hidden by an earlier call may be needed now.
			items[i].gameObject.SetActive(true);
			if(i < obstacleType.Items.Count)	//if we have a item which is needed
			{
				// Looks up the item with the same ID to show the amount owned against the amount
				// required.
				ProductionManager.Item productionItem = ProductionManager.Items.Find(obj => obj.ID == obstacleType.Items[i].ID);
				items[i].Initialize("Icon_"+productionItem.ID, productionItem.Amount, obstacleType.Items[i].Amount);
			}
			else if(!usedMoneyItem && obstacleType.MoneyCost > 0)	//if we have a moneycost which is needed
			{
				// The flag makes the money cost take exactly one slot.
				usedMoneyItem = true;
				items[i].Initialize("upcoin", GameManager.Player.Money, obstacleType.MoneyCost);
			}
			else if(!usedCoinItem && obstacleType.CoinCost > 0)		//if we have a coincost which is needed
			{
				usedCoinItem = true;
				items[i].Initialize("Diamant", GameManager.Player.Coins, obstacleType.CoinCost);
			}
			else	//not used cost items, deactive
			{
				items[i].gameObject.SetActive(false);
			}
		}
		
		//Renovate button or farm level warning only	
		if(GameManager.Player.Level < requiredLevel)
		{
			labelWarning.gameObject.SetActive(true);
			buttonRenovate.gameObject.SetActive(false);
			labelWarning.text = TranslationManager.GetTranslation("popup_renovateRuin_warning")
				.Replace("%%VARIABLE%%", requiredLevel.ToString());			
		}
		else
		{
			labelWarning.gameObject.SetActive(false);
			buttonRenovate.gameObject.SetActive(true);
			// The button text also gets the required level substituted.
			labelRenovate.text = TranslationManager.GetTranslation("popup_renovateRuin_btnRenovate")
				.Replace("%%VARIABLE%%", requiredLevel.ToString());
		}
	}
	
	public void OnClickRenovate()
	{
		ObstacleManager.DestroyObstacle();
		Close();
	}
}
