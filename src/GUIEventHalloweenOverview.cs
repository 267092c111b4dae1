/*
 * Builds the overview of a collect event. The header, description and button texts depend on
 * whether the event is still running. The panel loads an event-specific atlas, places one
 * milestone marker per milestone along a progress bar and sets the bar's fill. Markers are reused
 * between openings of the same event. The button opens the spend panel while time remains, or
 * requests the rewards and closes once the event is over.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIEventHalloweenOverview : GUIBase
{
	[SerializeField]
	private GUIEventMilestoneElement prefabMilestoneElement;

	[SerializeField]
	private UISimpleBar progressBar;

	[SerializeField]
	private UILabel labelProgressAmount;

	[SerializeField]
	private UISprite spriteCharacter;

	[SerializeField]
	private UISprite spriteCharacter2;

	[SerializeField]
	private UISprite spritePicture;

	[SerializeField]
	private UILabel labelHeader;

	[SerializeField]
	private UILabel labelHead;

	[SerializeField]
	private UILabel labelDescription;

	[SerializeField]
	private UILabel labelButton;

	[SerializeField]
	private UISprite spriteIcon;

	private UIAtlas atlas;

	private EventManager.CollectEvent collectEvent;

	private List<GUIEventMilestoneElement> instantiatedMilestoneElements = new List<GUIEventMilestoneElement>();

	public void Initialize(EventManager.CollectEvent collectEvent)
	{
		// Milestone markers are kept between openings of the same event and destroyed only when
		// the event changes; the event itself is always the one last given.
		if (this.collectEvent == null || this.collectEvent.ID != collectEvent.ID)
		{
			if (this.instantiatedMilestoneElements != null && this.instantiatedMilestoneElements.Count > 0)
			{
				this.instantiatedMilestoneElements.ForEach(delegate(GUIEventMilestoneElement obj)
				{
					UnityEngine.Object.Destroy(obj.gameObject);
				});
				this.instantiatedMilestoneElements.Clear();
			}
		}
		this.collectEvent = collectEvent;
		this.Open();
		this.labelHeader.text = TranslationManager.GetTranslation(EventManager.GetEventTranslationIndex(collectEvent) + "_overview_head");
		// A running event shows its remaining time in the description; a finished one switches
		// every text to the _finished keys.
		if (collectEvent.TimeRemaining > 0.0)
		{
			string text;
			int num = (int)collectEvent.TimeRemaining;
			// Above one hour the countdown is shown as days, hours and minutes, otherwise as
			// minutes and seconds.
			if (num > 3600)
			{
				text = TimeAddon.ConvertSecondsToTimeString(num, TimeAddon.TimeFormatOptions.DaysHoursMinutes, true);
			}
			else
			{
				text = TimeAddon.ConvertSecondsToTimeString(num, TimeAddon.TimeFormatOptions.MinutesSeconds, true);
			}
			this.labelHead.text = TranslationManager.GetTranslation(EventManager.GetEventTranslationIndex(collectEvent) + "_overview");
			this.labelDescription.text = TranslationManager.GetTranslation(EventManager.GetEventTranslationIndex(collectEvent) + "_overview_desc").Replace("%%VARIABLE%%", text);
			this.labelButton.text = TranslationManager.GetTranslation(EventManager.GetEventTranslationIndex(collectEvent) + "_overview_btn");
		}
		else
		{
			this.labelHead.text = TranslationManager.GetTranslation(EventManager.GetEventTranslationIndex(collectEvent) + "_finished");
			this.labelDescription.text = TranslationManager.GetTranslation(EventManager.GetEventTranslationIndex(collectEvent) + "_finished_desc");
			this.labelButton.text = TranslationManager.GetTranslation(EventManager.GetEventTranslationIndex(collectEvent) + "_finished_btn");
		}
		// The atlas is reloaded when none is cached or the cached one belongs to another event,
		// matched by name against EventAtlas_ plus the event name.
		if (this.atlas == null || this.atlas.name != "EventAtlas_" + collectEvent.Name)
		{
			GameObject gameObject = (GameObject)Resources.Load("Interface/EventAtlas_" + collectEvent.Name);
			if (gameObject != null)
			{
				this.atlas = gameObject.GetComponent<UIAtlas>();
				this.spriteCharacter.atlas = (this.spritePicture.atlas = this.atlas);
				this.spriteCharacter2.atlas = this.atlas;
			}
		}
		this.spriteIcon.spriteName = "Icon_" + collectEvent.ItemID;
		float x = this.progressBar.SizeMax.x;
		// The bar is split into one equal segment per milestone. The collected amount is capped at
		// the last milestone's amount, so the fill cannot pass the bar's end. At least one
		// milestone is expected.
		float num2 = x / (float)collectEvent.Milestones.Count;
		int amount = collectEvent.Milestones[collectEvent.Milestones.Count - 1].Amount;
		int num3 = Mathf.Min(collectEvent.AmountCollected, amount);
		for (int j = 0; j < collectEvent.Milestones.Count; j++)
		{
			EventManager.CollectEventMilestone collectEventMilestone = collectEvent.Milestones[j];
			GUIEventMilestoneElement guieventMilestoneElement;
			if (j >= this.instantiatedMilestoneElements.Count)
			{
				guieventMilestoneElement = ((GameObject)UnityEngine.Object.Instantiate(this.prefabMilestoneElement.gameObject)).GetComponent<GUIEventMilestoneElement>();
				guieventMilestoneElement.transform.parent = this.progressBar.transform;
				guieventMilestoneElement.transform.localScale = Vector3.one;
				this.instantiatedMilestoneElements.Add(guieventMilestoneElement);
			}
			else
			{
				guieventMilestoneElement = this.instantiatedMilestoneElements[j];
			}
			// Each marker sits at its tier times the segment width, so with tiers counted from 1
			// the last marker lands at the bar's end.
			guieventMilestoneElement.transform.localPosition = new Vector3((float)collectEventMilestone.Tier * num2, 17f, 0f);
			guieventMilestoneElement.Initialize(collectEvent, collectEventMilestone);
		}
		this.labelProgressAmount.text = num3.ToString();
		// Because num3 is capped at the last milestone's amount, this Find always matches. It
		// takes the first milestone in list order that reaches num3, which relies on milestones
		// being listed by ascending amount.
		EventManager.CollectEventMilestone nextHigherMilestone = collectEvent.Milestones.Find((EventManager.CollectEventMilestone obj) => obj.Amount >= num3);
		EventManager.CollectEventMilestone collectEventMilestone2 = collectEvent.Milestones.Find((EventManager.CollectEventMilestone obj) => obj.Tier == nextHigherMilestone.Tier - 1);
		this.progressBar.MaxValue = x;
		float num4 = (collectEventMilestone2 != null) ? ((float)collectEventMilestone2.Tier * num2) : 0f;
		int num5 = (collectEventMilestone2 != null) ? collectEventMilestone2.Amount : 0;
		// The fill is the previous milestone's position plus the covered fraction of the next
		// segment. Example: a bar 400 wide with tiers 1 to 4 at 10, 25, 50 and 100, and 30
		// collected. The next milestone is 50 at tier 3 and the previous is 25 at tier 2, so the
		// fill is 200 + 5/25 * 100 = 220. Below the first milestone, the previous one counts as
		// position 0 and amount 0.
		this.progressBar.CurrentValue = num4 + (float)(num3 - num5) / (float)(nextHigherMilestone.Amount - num5) * num2;
	}

	public void OnClickSpend()
	{
		if (this.collectEvent.TimeRemaining > 0.0)
		{
			(GameManager.GetGUIElement(typeof(GUIEventHalloweenSpend)) as GUIEventHalloweenSpend).Initialize(this.collectEvent);
		}
		else
		{
			EventManager.GetEventRewardsRequest(this.collectEvent);
			this.Close();
		}
	}
}
