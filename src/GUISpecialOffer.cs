/*
 * Shows the contents and price of a SpecialOfferManager.Offer using fixed pools of item and
 * building widgets. Each pool shows as many slots as the offer has entries and hides the rest. A
 * money row appears only when Money is positive. While Data is set, Update refreshes the countdown
 * every frame; Close clears Data, which stops the refresh, and buying passes Data to BuyOffer.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUISpecialOffer : GUIBase
{
	#region ATTRIBUTES
	[SerializeField]
	private UILabel labelHead;

	[SerializeField]
	private UILabel labelDescription;

	[SerializeField]
	private UILabel labelTime;

	[SerializeField]
	private UILabel labelCost;

	[SerializeField]
	private List<GUIItemCount> guiItemElements;

	[SerializeField]
	private List<GUIItemCount> guiObjectElements;

	[SerializeField]
	private GUIItemCount guiMoneyElement;

	[SerializeField]
	private List<UILabel> labelDiscount;
	#endregion

	#region PROPERTIES
	public SpecialOfferManager.Offer Data
	{
		get;
		private set;
	}
	#endregion

	#region METHODS
	public void Initialize(SpecialOfferManager.Offer offer)
	{
		Data = offer;
		Open();
		// The translation keys are built from the offer name, for example "popup_specialOffer_" +
		// Name + "_desc".
		labelHead.text = TranslationManager.GetTranslation("popup_specialOffer_" + Data.Name + "_headTop");
		labelDescription.text = TranslationManager.GetTranslation("popup_specialOffer_" + Data.Name + "_desc");
		labelTime.gameObject.SetActive(offer.TimeRemaining != null);

		for (int i = 0; i < guiItemElements.Count; i++)
		{
			// The number of slots caps how many items are shown. With 3 slots and 2 items the
			// third slot is hidden, and with 4 items the fourth is not shown at all.
			guiItemElements[i].gameObject.SetActive(i < offer.Items.Count);

			if (i < offer.Items.Count)
			{
				guiItemElements[i].Initialize("Icon_" + offer.Items[i].ID, "x " + offer.Items[i].Amount);
			}
		}

		for (int i = 0; i < guiObjectElements.Count; i++)
		{
			if (offer.BuildingIDs != null && i < offer.BuildingIDs.Count)
			{
				guiObjectElements[i].gameObject.SetActive(true);
				// A building with no matching shop entry hides its slot. The slot index stays tied
				// to the building index, so this can leave a gap between shown slots.
				ShopManager.ShopEntry shopEntry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == offer.BuildingIDs[i]);

				if (shopEntry != null)
				{
					guiObjectElements[i].Initialize("Icon_b_" + offer.BuildingIDs[i], TranslationManager.GetTranslation(shopEntry.Name));
				}
				else
				{
					guiObjectElements[i].gameObject.SetActive(false);
				}
			}
			else
			{
				guiObjectElements[i].gameObject.SetActive(false);
			}
		}

		guiMoneyElement.gameObject.SetActive(offer.Money > 0);

		if (offer.Money > 0)
		{
			guiMoneyElement.Initialize("upcoin", offer.Money + " " + TranslationManager.GetTranslation("money"));
		}

		// Every discount label gets the same text, for example "20%".
		labelDiscount.ForEach(obj => obj.text = offer.DiscountPercent + "%");
		labelCost.text = offer.Price.ToString();
	}

	public override void Close()
	{
		// Clearing Data stops Update from writing to the timer label.
		Data = null;
		base.Close();
	}

	public void OnClickBuy()
	{
		SpecialOfferManager.BuyOffer(Data);
		Close();
	}

	private void Update()
	{
		if (Data != null)
		{
			// An offer with no TimeRemaining gets empty text; its label was already hidden in
			// Initialize.
			labelTime.text = (Data.TimeRemaining != null) ? ((int)Data.TimeRemaining.Value).ConvertSecondsToTimeString(TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false) : string.Empty;
		}
	}
	#endregion
}
