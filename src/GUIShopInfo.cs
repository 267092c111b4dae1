/*
 * Shows a detail window for ShopManager.ActualShopEntry, so that entry must be set before either
 * Initialize overload is called. UpdateOuterWindow fills the header, icon, description and price
 * from that entry. Each overload then fills the table with clones of the scrollViewElement
 * template. The clones are tracked in scrollViewElements and destroyed at the start of every
 * Initialize and again on Close, so reopening the window does not stack rows. Open blocks clicks
 * elsewhere and Close lifts that block; buying goes through ShopManager.BuyItem and then closes
 * the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIShopInfo : GUIBase
{
	#region ATTRIBUTES
	[SerializeField]
	private UISprite spriteIcon;

	[SerializeField]
	private UILabel labelHeader;

	[SerializeField]
	private UILabel labelPrice;

	[SerializeField]
	private UILabel labelDescription;

	[SerializeField]
	private UILabel labelDecorationAmount;

	[SerializeField]
	private UILabel labelDecorationExperience;

	[SerializeField]
	private GUIItemCount scrollViewElement;

	[SerializeField]
	private UISprite spriteDiamonds;

	[SerializeField]
	private UISprite spriteMoney;

	[SerializeField]
	private UITable table;

	[SerializeField]
	private UIScrollView scrollView;

	[SerializeField]
	private GameObject scrollViewGO;

	/// <summary>
	/// This list holds only the clones, never the template, so DestroyElements leaves the template
	/// in place.
	/// </summary>
	private List<GameObject> scrollViewElements = new List<GameObject>();
	#endregion

	#region METHODS
	public void Initialize(List<int> ids, bool isStable)
	{
		scrollViewGO.SetActive(true);
		UpdateOuterWindow();
		// The template is activated first so that clones start out active. It is hidden again once
		// clones exist. With an empty list it stays visible instead, initialized with nulls as a
		// placeholder row.
		scrollViewElement.gameObject.SetActive(true);
		// The position is reset here because the other overload can move the description down to y
		// 60.
		labelDescription.transform.localPosition = new Vector3(-99.0f, 120.0f, 0.0f);

		if (ids != null && ids.Count > 0)
		{
			foreach (int id in ids)
			{
				GUIItemCount item = (GUIItemCount)Instantiate(scrollViewElement);
				item.transform.parent = table.transform;
				item.transform.localScale = Vector3.one;
				item.gameObject.SetActive(true);
				// The isStable flag picks the icon prefix. For example, id 7 gives "Icon_a_7" when
				// isStable is true and "Icon_7" when it is false.
				item.Initialize((isStable ? "Icon_a_" : "Icon_") + id, (int?)null);
				scrollViewElements.Add(item.gameObject);
			}

			scrollViewElement.gameObject.SetActive(false);
		}
		else
		{
			scrollViewElement.Initialize((string)null, (int?)null);
		}

		labelDecorationAmount.gameObject.SetActive(false);
		labelDecorationExperience.gameObject.SetActive(false);

		Open();
		StartCoroutine(ResetScrollViewCoroutine());
	}
		
	public void Initialize(List<ProductionManager.Item> items)
	{
		scrollViewGO.SetActive(true);
		UpdateOuterWindow();
		scrollViewElement.gameObject.SetActive(true);
		labelDescription.transform.localPosition = new Vector3(-99.0f, 120.0f, 0.0f);

		if (items != null && items.Count > 0)
		{
			foreach (ProductionManager.Item item in items)
			{
				GUIItemCount itemCount = (GUIItemCount)Instantiate(scrollViewElement);
				itemCount.transform.parent = table.transform;
				itemCount.transform.localScale = Vector3.one;
				itemCount.gameObject.SetActive(true);
				itemCount.Initialize(item);
				scrollViewElements.Add(itemCount.gameObject);
			}

			scrollViewElement.gameObject.SetActive(false);
			labelDecorationAmount.gameObject.SetActive(false);
			labelDecorationExperience.gameObject.SetActive(false);
		}
		else
		{
			// With no items, the entry is treated as a decoration if some decoration type's ID
			// equals the entry's BuildingID.
			DecorationManager.DecorationType decorationType = DecorationManager.DecorationTypes.Find(obj => obj.ID == ShopManager.ActualShopEntry.BuildingID);

			// Check if entry is a decoration.
			if (decorationType != null)
			{
				foreach (DecorationManager.DropChance dropChance in decorationType.DropChances)
				{
					GUIItemCount itemCount = (GUIItemCount)Instantiate(scrollViewElement);
					itemCount.transform.parent = table.transform;
					itemCount.transform.localScale = Vector3.one;
					itemCount.gameObject.SetActive(true);
					// Each drop chance becomes a row, for example "Icon_12" with the text "25%".
					// The amount and experience labels are then filled from the decoration type.
					itemCount.Initialize("Icon_" + dropChance.ItemID, dropChance.Chance + "%");
					scrollViewElements.Add(itemCount.gameObject);
				}

				scrollViewElement.gameObject.SetActive(false);
				labelDecorationAmount.gameObject.SetActive(true);
				labelDecorationAmount.text = decorationType.Amount.ToString();
				labelDecorationExperience.gameObject.SetActive(true);
				labelDecorationExperience.text = decorationType.Exp.ToString();
			}
			else
			{
				// The entry is neither production nor decoration: the scroll area is hidden and
				// the description is placed at y 60 instead of 120.
				labelDescription.transform.localPosition = new Vector3(-99.0f, 60.0f, 0.0f);
				scrollViewGO.SetActive(false);
				labelDecorationAmount.gameObject.SetActive(false);
				labelDecorationExperience.gameObject.SetActive(false);
			}
		}

		Open();
		StartCoroutine(ResetScrollViewCoroutine());
	}

	private void UpdateOuterWindow()
	{
		// An open not-enough-level popup is closed first, so it does not remain on top of this
		// window.
		if (GameManager.GetGUIElement(typeof(GUINotEnoughLevel)).gameObject.activeSelf) GameManager.GetGUIElement(typeof(GUINotEnoughLevel)).Close();

		DestroyElements();
		spriteIcon.spriteName = "Icon_" + ShopManager.ActualShopEntry.ID;
		labelHeader.text = TranslationManager.GetTranslation(ShopManager.ActualShopEntry.Name);
		labelDescription.text = TranslationManager.GetTranslation(ShopManager.ActualShopEntry.Name + "_desc");
		labelPrice.text = (ShopManager.ActualShopEntry.PurchaseableWithMoney) ? ShopManager.ActualShopEntry.CostMoney.ToString() : ShopManager.ActualShopEntry.CostCoins.ToString();
		spriteMoney.gameObject.SetActive(ShopManager.ActualShopEntry.PurchaseableWithMoney);
		spriteDiamonds.gameObject.SetActive(!ShopManager.ActualShopEntry.PurchaseableWithMoney);
	}

	public void OnClickBuy()
	{
		ShopManager.BuyItem(ShopManager.ActualShopEntry);
		Close();
	}

	public override void Open()
	{
		GameManager.SetClickBlock(true);
		base.Open();
	}

	public override void Close()
	{
		GameManager.SetClickBlock(false);
		DestroyElements();
		base.Close();
	}

	public void DestroyElements()
	{
		scrollViewElements.ForEach(Destroy);
		scrollViewElements.Clear();
	}

	/// <summary>
	/// The coroutine waits one frame before asking the table to reposition the new clones. It then
	/// waits two more frames before resetting the scroll view, so the reset runs after the layout
	/// pass.
	/// </summary>
	private IEnumerator ResetScrollViewCoroutine()
	{
		yield return null;
		table.repositionNow = true;
		yield return null;
		yield return null;
		scrollView.ResetPosition();
	}
	#endregion
}
