/*
 * Acts as a button for either a special offer or an event, depending on which Initialize was
 * called. OnClick checks Data first, but the timer reads EventData first. Update counts down
 * `timer` and only recomputes the label when it runs out. The wait until the next refresh grows
 * with the remaining time. The component disables itself when time is up or there is no label.
 */
using UnityEngine;

public class GUISpecialOfferButton : MonoBehaviour
{
	#region ATTRIBUTES
	[SerializeField]
	private UILabel labelTimer;

	/// <summary>
	/// The timer starts at 0, so the first Update refreshes the label at once.
	/// </summary>
	private float timer;
	#endregion

	#region PROPERTIES
	public SpecialOfferManager.Offer Data
	{
		get;
		private set;
	}

	public EventManager.Event EventData
	{
		get;
		private set;
	}
	#endregion

	#region METHODS
	public void Initialize(SpecialOfferManager.Offer offer)
	{
		Data = offer;
	}

	public void Initialize(EventManager.Event eventData)
	{
		EventData = eventData;
	}

	public void OnClick()
	{
		if (Data != null)
		{
			((GUISpecialOffer)GameManager.GetGUIElement(typeof(GUISpecialOffer))).Initialize(Data);
		}
		else if (EventData != null)
		{
			EventManager.OpenEventPage(EventData);
		}
	}

	private void Update()
	{
		timer -= Time.deltaTime;

		if (timer <= 0.0f)
		{
			if (labelTimer == null)
			{
				DeactivateTimer();
				return;
			}
			int remainingTime = 0;

			if (EventData != null)
			{
				remainingTime = (int)EventData.TimeRemaining;
			}
			else if (Data != null)
			{
				remainingTime = (Data.TimeRemaining != null) ? (int)Data.TimeRemaining.Value : 0;
			}

			// Examples: 90000 s shows days and hours and refreshes after 120 s; 5000 s shows hours
			// and minutes every 30 s; 600 s shows minutes and seconds every second; 0 or less
			// deactivates the timer.
			if (remainingTime > 86400)
			{
				labelTimer.text = remainingTime.ConvertSecondsToTimeString(TimeAddon.TimeFormatOptions.DaysHours, true);
				timer = 120.0f;
			}
			else if (remainingTime > 3600)
			{
				labelTimer.text = remainingTime.ConvertSecondsToTimeString(TimeAddon.TimeFormatOptions.HoursMinutes, true);
				timer = 30.0f;
			}
			else if (remainingTime > 0)
			{
				labelTimer.text = remainingTime.ConvertSecondsToTimeString(TimeAddon.TimeFormatOptions.MinutesSeconds, true);
				timer = 1.0f;
			}
			else
			{
				DeactivateTimer();
			}
		}
	}

	private void DeactivateTimer()
	{
		if (labelTimer != null)
		{
			labelTimer.gameObject.SetActive(false);
		} 

		// Disabling the component stops Update; nothing in this class turns it back on.
		enabled = false;
	}
	#endregion
}
