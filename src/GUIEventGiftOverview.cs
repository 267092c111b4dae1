/*
 * Shows the gift-event overview in one of two modes. Given friend-farm presents and a price
 * multiplier, it shows discount badges and one element per present; called without arguments, it
 * hides both and shows an inactive notice. Opening switches the player-data bar to currency
 * display and closing switches it off again. Both modes share a lazily loaded event atlas.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIEventGiftOverview : GUIBase
{
	[SerializeField]
	private UISprite spriteCharacter;

	[SerializeField]
	private UISprite spritePicture;

	[SerializeField]
	private List<UILabel> labelsDiscount;

	[SerializeField]
	private List<GUIEventGiftOverviewElement> eventGiftOverviewElements;

	[SerializeField]
	private UILabel labelInactiveInfo;

	private UIAtlas atlas;

	public void Initialize(List<VisitFriendManager.FriendFarmPresent> friendFarmPresents, float priceMulti)
	{
		this.Open();
		// Discount percent comes from the multiplier: priceMulti 0.8 gives (1 - 0.8) * 100 = 20,
		// shown as "20%".
		int num = Mathf.RoundToInt((1f - priceMulti) * 100f);
		this.labelsDiscount.ForEach(delegate(UILabel obj)
		{
			obj.gameObject.SetActive(true);
			obj.text = num + "%";
		});
		this.labelInactiveInfo.gameObject.SetActive(false);
		// The elements are fixed in the inspector. Presents beyond their count are not shown, and
		// surplus elements are hidden.
		for (int i = 0; i < this.eventGiftOverviewElements.Count; i++)
		{
			if (i < friendFarmPresents.Count)
			{
				this.eventGiftOverviewElements[i].gameObject.SetActive(true);
				this.eventGiftOverviewElements[i].Initialize(friendFarmPresents[i], priceMulti);
			}
			else
			{
				this.eventGiftOverviewElements[i].gameObject.SetActive(false);
			}
		}
		this.SetAtlas();
	}

	public void Initialize()
	{
		this.Open();
		this.labelsDiscount.ForEach(delegate(UILabel obj)
		{
			obj.gameObject.SetActive(false);
		});
		this.eventGiftOverviewElements.ForEach(delegate(GUIEventGiftOverviewElement obj)
		{
			obj.gameObject.SetActive(false);
		});
		this.labelInactiveInfo.gameObject.SetActive(true);
		this.SetAtlas();
	}

	private void SetAtlas()
	{
		// The atlas is loaded once; if the resource is missing, the field stays null and loading
		// is tried again on the next open.
		if (this.atlas == null)
		{
			GameObject gameObject = (GameObject)Resources.Load("Interface/EventAtlas_Weihnachts-Aktion");
			if (gameObject != null)
			{
				this.atlas = gameObject.GetComponent<UIAtlas>();
				this.spriteCharacter.atlas = (this.spritePicture.atlas = this.atlas);
			}
		}
	}

	public override void Open()
	{
		(GameManager.GetGUIElement(typeof(GUIPlayerData)) as GUIPlayerData).SetDisplayMode(GUIPlayerData.DisplayMode.Currency);
		base.Open();
	}

	public override void Close()
	{
		(GameManager.GetGUIElement(typeof(GUIPlayerData)) as GUIPlayerData).SetDisplayMode(GUIPlayerData.DisplayMode.Nothing);
		base.Close();
	}
}
