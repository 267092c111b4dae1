using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Confirms paying diamonds instead of the missing items or coins for a production or building
/// action.
/// </summary>
public class GUIProduceWithPremium : GUIBase {
	public enum PremiumProductionType {
		Items,
		Obstacle,
		Upgrade,
		Extension,
		Ruin,
		Feed,
		MarketplaceSlotUpgrade
	}

	#region Inspector

	[SerializeField]
	private UILabel labelDiamondAmount;
	[SerializeField]
	private UILabel labelDescription;
	[SerializeField]
	private List<GameObject> objectItems;
	[SerializeField]
	private List<UISprite> spriteItems;
	[SerializeField]
	private List<UILabel> labelItems;

	#endregion

	// Determines the item that is missing for production
	private int uniqueID;

	// Costs for premium
	private int premiumCost;

	// The type of premium production
	private PremiumProductionType type;

	// Holds additional id when neccessary by type
	private int? additionalID;

	/// <summary>
	/// uniqueID, type and additionalID are kept for the request sent from OnClickProduce.
	/// </summary>
	public void Initialize(List<ProductionManager.Item> missingItems, int missingMoney, int uniqueID, int premiumCost, PremiumProductionType type, int? additionalID) {
		Open();

		this.uniqueID = uniqueID;
		this.type = type;
		this.additionalID = additionalID;

		// Set premium cost
		this.premiumCost = premiumCost;
		this.labelDiamondAmount.text = premiumCost.ToString();

		// Set specific information
		switch (type) {
			case PremiumProductionType.Items:
				this.labelDescription.text = TranslationManager.GetTranslation("popup_premiumProduce_desc");
			break;

			case PremiumProductionType.Upgrade:
				this.labelDescription.text = TranslationManager.GetTranslation("popup_premiumProduceUpgrade_desc");
			break;

			case PremiumProductionType.Extension:
				this.labelDescription.text = TranslationManager.GetTranslation("popup_premiumProduceExtension_desc");
			break;

			case PremiumProductionType.Obstacle:
				this.labelDescription.text = TranslationManager.GetTranslation("popup_premiumProduceObstacle_desc");
			break;

			case PremiumProductionType.Ruin:
				this.labelDescription.text = TranslationManager.GetTranslation("popup_premiumProduceRuin_desc");
			break;

			case PremiumProductionType.Feed:
				this.labelDescription.text = TranslationManager.GetTranslation("popup_premiumProduceFeed_desc");
			break;
			case PremiumProductionType.MarketplaceSlotUpgrade:
				this.labelDescription.text = TranslationManager.GetTranslation("popup_premiumProduceUpgradeMarketplace_desc");
			break;
		}

		// Track if there has been a coin-object already to avoid ui confusion
		bool coinFound = false;

		// Loop through item array
		for (int i = 0; i < this.objectItems.Count; i++) {
			// Is there still an item in list to display?
			if (missingItems != null && i < missingItems.Count) {
				// Enable necessary items
				this.objectItems[i].SetActive(true);

				// Update value
				this.spriteItems[i].spriteName = "Icon_" + missingItems[i].ID;
				this.labelItems[i].text = missingItems[i].Amount.ToString();

			} else if (missingMoney > 0 && !coinFound) {
				// Only take over one missing coin display item
				this.objectItems[i].SetActive(true);

				// Track coin being found so next time just dont mind
				coinFound = true;

				// Update value
				this.spriteItems[i].spriteName = "upcoin";
				this.labelItems[i].text = missingMoney.ToString();
			} else
				// Disable unused item display objects
				this.objectItems[i].SetActive(false);
		}
	}

	#region UICallbacks

	public void OnClickProduce() {
		// Premium cost is checked against Player.Coins, the value shown as diamonds.
		if (this.premiumCost <= GameManager.Player.Coins) {
			ProductionManager.ProduceWithPremiumRequest(this.uniqueID, this.type, this.additionalID);
		} else {
			// Display popup because player hasnt money to purchase premium product
			GUINotEnoughCurrency notEnoughCurrency = GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)) as GUINotEnoughCurrency;
			notEnoughCurrency.Open();	
		}

		// Better close, make sure player thinks about what they are doing
		Close();
	}

	#endregion
}
