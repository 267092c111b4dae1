/*
 * Opens a gift-event info panel and fills its description with the event's remaining time. On
 * first use it loads the event atlas for the character sprite. The buy button starts the payment
 * flow and closes the panel.
 */
using System;
using UnityEngine;

public class GUIEventGiftInfo : GUIBase
{
	[SerializeField]
	private UISprite spriteCharacter;

	[SerializeField]
	private UILabel labelDescription;

	private UIAtlas atlas;

	public void Initialize(EventManager.GiftEvent giftEvent)
	{
		this.Open();
		string text;
		int num = (int)giftEvent.TimeRemaining;
		// Above one hour the time is shown as days, hours and minutes (e.g. 5400 s); at 3600 s or
		// less it is shown as minutes and seconds.
		if (num > 3600)
		{
			text = TimeAddon.ConvertSecondsToTimeString(num, TimeAddon.TimeFormatOptions.DaysHoursMinutes, true);
		}
		else
		{
			text = TimeAddon.ConvertSecondsToTimeString(num, TimeAddon.TimeFormatOptions.MinutesSeconds, true);
		}
		this.labelDescription.text = TranslationManager.GetTranslation("friendPresent_info_desc").Replace("%%VARIABLE%%", text);
		if (this.atlas == null)
		{
			GameObject gameObject = (GameObject)Resources.Load("Interface/EventAtlas_Weihnachts-Aktion");
			if (gameObject != null)
			{
				this.atlas = gameObject.GetComponent<UIAtlas>();
				this.spriteCharacter.atlas = this.atlas;
			}
		}
	}

	public void OnClickBuy()
	{
		PaymentManager.Initialize();
		this.Close();
	}
}
