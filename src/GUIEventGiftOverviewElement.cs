/*
 * Fills one row of the gift overview from a friend-farm present. It looks up the reward's name and
 * icon by reward type, shows the amount, and shows the current price next to a struck-through
 * undiscounted price. The buy button asks for confirmation in a popup, and that popup's Yes button
 * sends the request for the stored present.
 */
using System;
using UnityEngine;

public class GUIEventGiftOverviewElement : MonoBehaviour
{
	[SerializeField]
	private UILabel labelName;

	[SerializeField]
	private UISprite spriteIcon;

	[SerializeField]
	private UILabel labelAmount;

	[SerializeField]
	private UILabel labelPrice;

	[SerializeField]
	private UILabel labelPriceOld;

	[SerializeField]
	private UISprite spritePriceIcon;

	[SerializeField]
	private UISprite spritePriceOldIcon;

	private VisitFriendManager.FriendFarmPresent friendFarmPresent;

	public void Initialize(VisitFriendManager.FriendFarmPresent friendFarmPresent, float priceMulti)
	{
		this.friendFarmPresent = friendFarmPresent;
		// Items are matched by item ID. Structures are matched by building ID within the building,
		// decoration or field tabs, and toolboxes by building ID within the tools tab. An
		// unmatched lookup hides this row, while an unknown type leaves the name and icon
		// unchanged.
		if (friendFarmPresent.RewardType == "items")
		{
			ProductionManager.Item item = ProductionManager.Items.Find((ProductionManager.Item obj) => obj.ID == friendFarmPresent.RewardID);
			if (item != null)
			{
				this.labelName.text = TranslationManager.GetTranslation(item.Name);
				this.spriteIcon.spriteName = "Icon_" + item.ID;
			}
			else
			{
				base.gameObject.SetActive(false);
			}
		}
		else if (friendFarmPresent.RewardType == "structure")
		{
			ShopManager.ShopEntry shopEntry = ShopManager.ShopEntries.Find((ShopManager.ShopEntry obj) => obj.BuildingID == friendFarmPresent.RewardID && (obj.Category == ShopManager.ShopTab.Buildings || obj.Category == ShopManager.ShopTab.Decoration || obj.Category == ShopManager.ShopTab.Fields));
			if (shopEntry != null)
			{
				this.labelName.text = TranslationManager.GetTranslation(shopEntry.Name);
				this.spriteIcon.spriteName = "Icon_" + shopEntry.ID;
			}
			else
			{
				base.gameObject.SetActive(false);
			}
		}
		else if (friendFarmPresent.RewardType == "toolbox")
		{
			ShopManager.ShopEntry shopEntry2 = ShopManager.ShopEntries.Find((ShopManager.ShopEntry obj) => obj.BuildingID == friendFarmPresent.RewardID && obj.Category == ShopManager.ShopTab.Tools);
			if (shopEntry2 != null)
			{
				this.labelName.text = TranslationManager.GetTranslation(shopEntry2.Name);
				this.spriteIcon.spriteName = "Icon_" + shopEntry2.ID;
			}
			else
			{
				base.gameObject.SetActive(false);
			}
		}
		else if (friendFarmPresent.RewardType == "diamonds")
		{
			this.labelName.text = TranslationManager.GetTranslation("diamonds");
			this.spriteIcon.spriteName = "Diamant";
		}
		// The amount label is hidden for a single reward, but its text is still set.
		this.labelAmount.gameObject.SetActive(friendFarmPresent.RewardAmount > 1);
		this.labelAmount.text = "x" + friendFarmPresent.RewardAmount;
		// The coin cost takes precedence; the diamond cost is shown only when CostMoney is zero or
		// less.
		if (friendFarmPresent.CostMoney > 0)
		{
			this.spritePriceIcon.spriteName = (this.spritePriceOldIcon.spriteName = "upcoin");
			this.labelPrice.text = friendFarmPresent.CostMoney.ToString();
			// The old price undoes the discount: cost 80 with priceMulti 0.8 gives Round(80 / 0.8)
			// = 100, wrapped in strikethrough markup.
			this.labelPriceOld.text = "[s]" + Mathf.Round((float)friendFarmPresent.CostMoney / priceMulti) + "[/s]";
		}
		else
		{
			this.spritePriceIcon.spriteName = (this.spritePriceOldIcon.spriteName = "Diamant");
			this.labelPrice.text = friendFarmPresent.CostDiamonds.ToString();
			this.labelPriceOld.text = "[s]" + Mathf.Round((float)friendFarmPresent.CostDiamonds / priceMulti) + "[/s]";
		}
	}

	public void OnClickBuy()
	{
		// The confirmation names the friend currently being visited; if that ID is not in the
		// friend list, no popup appears.
		RelationsManager.RelatedPlayer relatedPlayer = RelationsManager.PlayersFriend.Find((RelationsManager.RelatedPlayer obj) => obj.ID == GameManager.ActualVisitedFriendID.Value);
		if (relatedPlayer != null)
		{
			PopupManager.ChangePopupNumber(1);
			// Placeholder 1 is the friend name, 2 and 3 reuse the name and price already shown in
			// this row, and 4 is the currency word that matches the price branch.
			string text = TranslationManager.GetTranslation("friendPresent_confirm").Replace("%%VARIABLE1%%", relatedPlayer.Name);
			text = text.Replace("%%VARIABLE2%%", this.labelName.text);
			text = text.Replace("%%VARIABLE3%%", this.labelPrice.text);
			text = text.Replace("%%VARIABLE4%%", (this.friendFarmPresent.CostMoney <= 0) ? TranslationManager.GetTranslation("diamonds") : TranslationManager.GetTranslation("money"));
			// The Yes button calls BuyPresent on this object by name, so renaming that method
			// breaks the purchase.
			PopupManager.NewPopup(text, new PopupManager.PopupButton(TranslationManager.GetTranslation("Yes"), this, "BuyPresent"), new PopupManager.PopupButton(TranslationManager.GetTranslation("No"), null, string.Empty));
			PopupManager.ChangePopupNumber(0);
		}
	}

	public void BuyPresent()
	{
		VisitFriendManager.GiveFriendPresentRequest(this.friendFarmPresent.ID);
	}
}
