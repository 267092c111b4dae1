/*
 * Sets up one payment button in the shop, and each instance's inspector type decides what it
 * becomes. Initialize(index) fills a Money button from the store item and the server payment entry
 * at that index, or hides the button when the index is past the store list. An Offerwall button is
 * shown only when the system language is German, and a Video button is always hidden.
 * OnClickPurchase then uses the store item that Initialize saved, so Initialize has to run first.
 */
using UnityEngine;
using System;

public class GUIPaymentItem : MonoBehaviour {

	#region Inspector

	[Serializable]
	public enum PaymentType {
		Money,
		Offerwall,
		Video
	}

	[SerializeField]
	private UILabel labelName;
	[SerializeField]
	private UILabel labelAmount;
	[SerializeField]
	private UILabel labelPaymentBonus;
	[SerializeField]
	private UILabel labelPrice;
	[SerializeField]
	private UILabel labelDiscount;
	[SerializeField]
	private UISprite spritePaymentBonus;
	[SerializeField]
	private PaymentType paymentType;

	#endregion

	// Unibill item reference for purchasing
	private PurchasableItem unibillItem;

	public void Initialize(int index) {
		if (this.paymentType == PaymentType.Money) {
			// Set button information
			if (index < Unibiller.AllPurchasableItems.Length) {
				this.gameObject.SetActive(true);
				unibillItem = Unibiller.AllPurchasableItems[index];
				// The same index reads both the store list and PaymentManager.PaymentItems, so the
				// two lists must share an order. The server list must also be at least as long as
				// the store list. The bonus chosen below is the first one in ActualPaymentBonuses
				// whose PackageMinimum is at most this package's Base. With minimums 100 and 500
				// in that order, a Base of 600 gets the 100 bonus.
				PaymentManager.PaymentItem paymentServerItem = PaymentManager.PaymentItems[index];

				// Update specialoffer entry
				SpecialOfferManager.PaymentBonus paymentBonus = SpecialOfferManager.ActualPaymentBonuses.Find(obj => obj.PackageMinimum <= paymentServerItem.Base);

				// Removes a fixed suffix from the store title; a title without it stays unchanged.
				this.labelName.text = unibillItem.localizedTitle.Replace("(My Free Farm 2)", string.Empty);
				// The diamond amount shown is the server entry's Bonus value, not its Base.
				this.labelAmount.text = string.Format("{0} {1}", paymentServerItem.Bonus, TranslationManager.GetTranslation("diamonds"));
				this.labelPrice.text = unibillItem.localizedPriceString;

				// A Discount of 15 shows "+15%"; zero or less hides the label.
				if (paymentServerItem.Discount > 0) {
					this.labelDiscount.gameObject.SetActive(true);
					this.labelDiscount.text = "+" + paymentServerItem.Discount + "%";
				} else {
					this.labelDiscount.gameObject.SetActive(false);
				}

				// Both bonus widgets are optional; if either is unassigned, they are left in their
				// current state.
				if (this.spritePaymentBonus != null && this.labelPaymentBonus != null) {
					if (paymentBonus != null) {
						// The bonus is shown only if a shop entry has a matching BuildingID. The
						// icon name comes from ContentID, so 12 gives "Icon_b_12".
						ShopManager.ShopEntry shopEntry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == paymentBonus.ContentID);

						// Active/Disable PaymentBonus
						if (shopEntry != null) {
							this.spritePaymentBonus.gameObject.SetActive(true);
							this.labelPaymentBonus.gameObject.SetActive(true);

							this.spritePaymentBonus.spriteName = "Icon_b_" + paymentBonus.ContentID;
							this.labelPaymentBonus.text = "+ " + TranslationManager.GetTranslation(shopEntry.Name);
						} else {
							this.spritePaymentBonus.gameObject.SetActive(false);
							this.labelPaymentBonus.gameObject.SetActive(false);
						}

					} else {
						this.spritePaymentBonus.gameObject.SetActive(false);
						this.labelPaymentBonus.gameObject.SetActive(false);
					}
				}

			} else
				this.gameObject.SetActive(false);
		} else if (this.paymentType == PaymentType.Offerwall) {
			// Needed for Supersonic integration
			this.gameObject.SetActive(Application.systemLanguage == SystemLanguage.German);
		} else if (this.paymentType == PaymentType.Video) {
			this.gameObject.SetActive(false);
		}
	}

	#region UICallbacks

	/// <summary>
	/// unibillItem is set only by the Money path of Initialize. A Video button does nothing here.
	/// </summary>
	public void OnClickPurchase() {
		if (!NetworkManager.IsDevServer) {
			// Call the appropriate method dependant on which button was clicked
			switch (this.paymentType) {
				case PaymentType.Money:
					PaymentManager.Purchase(unibillItem.Id);
					break;
				case PaymentType.Offerwall:
					SupersonicManager.ShowOfferwall();
					break;
			}
		} else {
			// The dev server blocks every payment type with this popup.
			PopupManager.NewPopup("Keine Payments auf dem Dev-Server.", "na gut");
		}
	}

	#endregion

}
