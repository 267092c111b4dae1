/*
 * Shows the reward details of one collect-event milestone. The texts are keyed by the event's
 * translation index and the milestone tier, and one line says whether the milestone is reached or
 * how much is still missing. A grid of reward icons is rebuilt on every call. Icons are
 * instantiated from a prefab under the grid and destroyed again on the next call and on close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIEventHalloweenRewardInfo : GUIBase
{
	[SerializeField]
	private UILabel labelHeader;

	[SerializeField]
	private UILabel labelHead;

	[SerializeField]
	private UILabel labelRewardDescription;

	[SerializeField]
	private UILabel labelRewardInfo;

	[SerializeField]
	private UIScrollView scrollView;

	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	private GUIItemCount rewardItemPrefab;

	private List<GUIItemCount> rewardItems = new List<GUIItemCount>();

	public void Initialize(EventManager.CollectEvent collectEvent, EventManager.CollectEventMilestone collectEventMilestone)
	{
		this.Open();
		this.labelHeader.text = TranslationManager.GetTranslation(EventManager.GetEventTranslationIndex(collectEvent) + "_rewardInfo_head");
		this.labelHead.text = TranslationManager.GetTranslation(EventManager.GetEventTranslationIndex(collectEvent) + "_rewardInfo").Replace("%%VARIABLE%%", collectEventMilestone.Amount.ToString());
		// The description key carries the tier number; tier 2 reads the key ending in
		// _rewardInfo_rewardTier2.
		string translation = TranslationManager.GetTranslation(EventManager.GetEventTranslationIndex(collectEvent) + "_rewardInfo_rewardTier" + collectEventMilestone.Tier);
		this.labelRewardDescription.text = translation.Replace("%%VARIABLE%%", collectEventMilestone.Amount.ToString());
		// Remaining amount: a milestone of 50 with 30 collected gives 20 for the not-reached text.
		// Zero or negative means reached.
		int num = collectEventMilestone.Amount - collectEvent.AmountCollected;
		this.labelRewardInfo.text = ((num <= 0) ? TranslationManager.GetTranslation(EventManager.GetEventTranslationIndex(collectEvent) + "_rewardInfo_reached") : TranslationManager.GetTranslation(EventManager.GetEventTranslationIndex(collectEvent) + "_rewardInfo_notReached").Replace("%%VARIABLE%%", num.ToString()));
		this.DeleteAllRewardItems();
		if (collectEventMilestone.RewardItems != null)
		{
			foreach (ProductionManager.Item current in collectEventMilestone.RewardItems)
			{
				GUIItemCount guiitemCount = this.InstantiateRewardItem();
				guiitemCount.Initialize(current);
				this.rewardItems.Add(guiitemCount);
			}
		}
		// Coins and diamonds are added only when positive and show their count; the building
		// reward shows only an icon, with no count.
		if (collectEventMilestone.RewardMoney > 0)
		{
			GUIItemCount guiitemCount2 = this.InstantiateRewardItem();
			guiitemCount2.Initialize("upcoin", new int?(collectEventMilestone.RewardMoney));
			this.rewardItems.Add(guiitemCount2);
		}
		if (collectEventMilestone.RewardDiamonds > 0)
		{
			GUIItemCount guiitemCount3 = this.InstantiateRewardItem();
			guiitemCount3.Initialize("Diamant", new int?(collectEventMilestone.RewardDiamonds));
			this.rewardItems.Add(guiitemCount3);
		}
		if (collectEventMilestone.RewardBuildingID > 0)
		{
			GUIItemCount guiitemCount4 = this.InstantiateRewardItem();
			guiitemCount4.Initialize("Icon_b_" + collectEventMilestone.RewardBuildingID, (int?)null);
			this.rewardItems.Add(guiitemCount4);
		}
		// Asks the grid to lay out the newly added children.
		this.grid.repositionNow = true;
	}

	public override void Close()
	{
		this.DeleteAllRewardItems();
		base.Close();
	}

	private GUIItemCount InstantiateRewardItem()
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(this.rewardItemPrefab.gameObject) as GameObject;
		gameObject.transform.parent = this.grid.transform;
		gameObject.transform.localScale = Vector3.one;
		return gameObject.GetComponent<GUIItemCount>();
	}

	private void DeleteAllRewardItems()
	{
		if (this.rewardItems != null)
		{
			while (this.rewardItems.Count > 0)
			{
				// Unity destroys the objects at the end of the frame, but the list is emptied now
				// so the next call starts from an empty list.
				UnityEngine.Object.Destroy(this.rewardItems[0].gameObject);
				this.rewardItems.RemoveAt(0);
			}
		}
	}
}
