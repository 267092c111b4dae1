/*
 * Fills one shop row from a ShopManager.ShopEntry and sends its button clicks back to ShopManager.
 * Initialize checks four display states in a fixed order and applies only the first that matches:
 * level-locked, count at its cap, required building missing, and purchasable. Only the purchasable
 * state shows buttonBuy; the other three show buttonLevelMissing, which leads to
 * OnClickNotEnoughLevel. The discount badge is set after the chosen state and does not depend on
 * it. Data keeps the entry, so both click handlers pass on the same entry that was drawn.
 */
using UnityEngine;

public class GUIShopElement : MonoBehaviour
{
	#region ATTRIBUTES
	[SerializeField]
	private UILabel labelName;

	[SerializeField]
	private UILabel labelCount;

	[SerializeField]
	private UILabel labelPrice;

	[SerializeField]
	private UISprite spriteLock;

	[SerializeField]
	private UISprite spriteIcon;

	[SerializeField]
	private UISprite spriteIconBackground;

	[SerializeField]
	private UISprite spriteDiamond;

	[SerializeField]
	private UISprite spriteMoney;

	[SerializeField]
	private UIButton buttonBuy;

	[SerializeField]
	private UIButton buttonLevelMissing;

	[SerializeField]
	private UILabel labelNextLevelMissing;

	[SerializeField]
	private UILabel labelDiscount;

	[SerializeField]
	private UISprite spriteDiscountBackground;

	[SerializeField]
	private Color colorBackgroundInvalid;
	#endregion

	#region PROPERTIES
	public ShopManager.ShopEntry Data
	{
		get;
		private set;
	}

	public UIButton ButtonBuy
	{
		get { return buttonBuy; }
	}
	#endregion

	#region METHODS
	public void Initialize(ShopManager.ShopEntry shopEntry)
	{
		Data = shopEntry;
		labelName.text = TranslationManager.GetTranslation(Data.Name);
		// The icon sprite name is built from the entry ID, for example ID 14 gives "Icon_14", so
		// the atlas must contain a sprite with that name.
		spriteIcon.spriteName = "Icon_" + Data.ID;
		ShopManager.ShopEntry parentBuilding;

		// The entry is locked only if the level is too low and the player owns none of it. At
		// level 5 with required level 8, a count of 0 locks the row, but a count of 1 skips this
		// branch and goes on to the later checks.
		if (GameManager.Player.Level < shopEntry.RequiredLevel && Data.CurrentCount != null && Data.CurrentCount <= 0)
		{
			labelCount.gameObject.SetActive(false);
			// In the locked state the price label shows the required-level text instead of a
			// price.
			labelPrice.text = TranslationManager.GetTranslation("shop_requiredLevel") + Data.RequiredLevel;
			spriteLock.gameObject.SetActive(true);
			spriteIcon.color = colorBackgroundInvalid;
			spriteIconBackground.color = colorBackgroundInvalid;
			spriteDiamond.gameObject.SetActive(false);
			spriteMoney.gameObject.SetActive(false);
			buttonBuy.gameObject.SetActive(false);
			buttonLevelMissing.gameObject.SetActive(true);
			// The level button is shown here but cannot be clicked.
			buttonLevelMissing.isEnabled = false;
			labelNextLevelMissing.gameObject.SetActive(false);
		}
		else if (Data.MaxCount != null && Data.CurrentCount.Value >= Data.MaxCount.Value)
		{
			labelCount.gameObject.SetActive(true);
			labelCount.text = Data.CurrentCount + " / " + Data.MaxCount;
			labelPrice.text = (Data.PurchaseableWithMoney) ? Data.CostMoney.ToString() : Data.CostCoins.ToString();
			spriteLock.gameObject.SetActive(false);
			spriteIcon.color = Color.white;
			spriteIconBackground.color = Color.white;
			spriteDiamond.gameObject.SetActive(!Data.PurchaseableWithMoney);
			spriteMoney.gameObject.SetActive(Data.PurchaseableWithMoney);
			buttonBuy.gameObject.SetActive(false);
			buttonLevelMissing.gameObject.SetActive(true);
			labelNextLevelMissing.gameObject.SetActive(true);

			// A non-zero NextLevel shows the level at which more can be owned. Otherwise a
			// "maximum" text is shown, with its own translation key for the Animals tab.
			if (Data.NextLevel != null && Data.NextLevel != 0)
			{
				labelNextLevelMissing.text = TranslationManager.GetTranslation("shop_requiredLevel") + Data.NextLevel;
			}
			else
			{
				labelNextLevelMissing.text = (Data.Category != ShopManager.ShopTab.Animals) ? TranslationManager.GetTranslation("shop_maximum") :
					                                                                          TranslationManager.GetTranslation("shop_maximumAnimal");
			}
		}
		else if (Data.RequiredBuilding > 0 && !BuildingManager.Buildings.Exists(obj => obj.Data.Type == Data.RequiredBuilding))
		{
			labelCount.gameObject.SetActive(true);
			labelCount.text = Data.CurrentCount + " / " + Data.MaxCount;
			labelPrice.text = (Data.PurchaseableWithMoney) ? Data.CostMoney.ToString() : Data.CostCoins.ToString();
			spriteLock.gameObject.SetActive(false);
			spriteIcon.color = Color.white;
			spriteIconBackground.color = Color.white;
			spriteDiamond.gameObject.SetActive(!Data.PurchaseableWithMoney);
			spriteMoney.gameObject.SetActive(Data.PurchaseableWithMoney);
			buttonBuy.gameObject.SetActive(false);
			buttonLevelMissing.gameObject.SetActive(true);
			labelNextLevelMissing.gameObject.SetActive(true);
			// The hint names the shop entry whose BuildingID matches the required type. If there
			// is no such entry, the label keeps whatever text it had before.
			parentBuilding = ShopManager.ShopEntries.Find(obj => obj.BuildingID == Data.RequiredBuilding);
			if (parentBuilding != null)
			{
				labelNextLevelMissing.text = TranslationManager.GetTranslation(parentBuilding.Name) + " " + 
											 TranslationManager.GetTranslation("shop_buildingRequired");
			}
		}
		else
		{
			// A null MaxCount means there is no cap, so the count label is hidden.
			if (Data.MaxCount != null)
			{
				labelCount.gameObject.SetActive(true);
				labelCount.text = Data.CurrentCount.Value + " / " + Data.MaxCount.Value;
			}
			else
			{
				labelCount.gameObject.SetActive(false);
			}

			labelPrice.text = (Data.PurchaseableWithMoney) ? Data.CostMoney.ToString() : Data.CostCoins.ToString();
			spriteLock.gameObject.SetActive(false);
			spriteIcon.color = Color.white;
			spriteIconBackground.color = Color.white;
			spriteDiamond.gameObject.SetActive(!Data.PurchaseableWithMoney);
			spriteMoney.gameObject.SetActive(Data.PurchaseableWithMoney);
			buttonBuy.gameObject.SetActive(true);
			buttonLevelMissing.gameObject.SetActive(false);
			labelNextLevelMissing.gameObject.SetActive(false);
		}

		// Discount
		spriteDiscountBackground.gameObject.SetActive(shopEntry.Discount != null && shopEntry.Discount.Value > 0);

		if (shopEntry.Discount != null)
		{
			labelDiscount.text = shopEntry.Discount.Value + "%";
			// Example: a discount of 40 gives font size 26, while 35 gives 18.
			labelDiscount.fontSize = (shopEntry.Discount.Value > 35) ? 26 : 18;

			// Discount tiers map to badge sprites: below 10 gives rabatt_1, 10–24 gives rabatt_2,
			// 25–49 gives rabatt_3, and 50 or more gives rabatt_4. For example, 30 gives rabatt_3.
			if (shopEntry.Discount.Value < 10)
			{
				spriteDiscountBackground.spriteName = "rabatt_" + 1;
			}
			else if (shopEntry.Discount.Value < 25)
			{
				spriteDiscountBackground.spriteName = "rabatt_" + 2;
			}
			else if (shopEntry.Discount.Value < 50)
			{
				spriteDiscountBackground.spriteName = "rabatt_" + 3;
			}
			else
			{
				spriteDiscountBackground.spriteName = "rabatt_" + 4;
			}
		}
	}

	/// <summary>
	/// Clicking buy opens the info window through ShowInfo; it does not buy directly.
	/// </summary>
	public void OnClickBuy()
	{
		ShopManager.ShowInfo(Data);
	}

	public void OnClickNotEnoughLevel()
	{
		ShopManager.ShowNotEnoughLevelPopup(Data);
	}
	#endregion
}
