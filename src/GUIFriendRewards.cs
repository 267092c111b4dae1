/*
 * Friend reward window that lists each possible reward with its amount and icon, marks the opened
 * ones, and shows one heart per point of FriendRewardManager.HeartAmount. Cards are reset on
 * opening, then each opened reward is turned onto the next face-down card, so cards fill in list
 * order. ShowRewardPossibility marks one reward, found by ID, as opened.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GUIFriendRewards : GUIBase
{
	#pragma warning disable 0649
	[Serializable]
	private class FriendRewardPossibilities
	{
		/// <summary>
		/// Not serialized; Initialize copies it from the reward so ShowRewardPossibility can find
		/// this entry.
		/// </summary>
		public int ID{ get; set; }
		
		[SerializeField] public UILabel LabelAmount;
		[SerializeField] public UISprite SpriteOpened;
		[SerializeField] public UISprite SpriteIcon;
		[SerializeField] public UISprite SpriteCheck;
	}
	#pragma warning restore 0649
	
	[SerializeField] private List<GUIFriendRewardCardElement> cardElements = new List<GUIFriendRewardCardElement>();
	[SerializeField] private List<UISprite> spriteHearts = new List<UISprite>();
	[SerializeField] private List<FriendRewardPossibilities> rewardPossibilities;
	
	public void Initialize()
	{
		Open();
		cardElements.ForEach(obj => obj.Reset());
		
		// rewardPossibilities must have at least as many entries as Rewards, because both are
		// indexed by i.
		for(int i = 0; i < FriendRewardManager.Rewards.Count; ++i)
		{
			FriendRewardManager.Reward reward = FriendRewardManager.Rewards[i];
			rewardPossibilities[i].ID = reward.ID;
			rewardPossibilities[i].LabelAmount.text = reward.Amount.ToString();
			rewardPossibilities[i].SpriteIcon.spriteName = FriendRewardManager.GetIconNameFromRewardID(reward.ItemID);
			rewardPossibilities[i].SpriteOpened.gameObject.SetActive(reward.Opened);
			rewardPossibilities[i].SpriteCheck.gameObject.SetActive(reward.Opened);
			
			if(reward.Opened)
			{
				// Each opened reward takes the first card not yet turned, so there must be at
				// least as many cards as opened rewards.
				cardElements.Find(obj => !obj.IsTurned).TurnCard(reward.ItemID, reward.Amount);
			}
		}
		
		for(int i = 0; i < spriteHearts.Count; ++i)
		{
			// For example, a HeartAmount of 2 with five heart sprites shows only the first two.
			spriteHearts[i].gameObject.SetActive(i < FriendRewardManager.HeartAmount);
		}
	}
	
	public void ShowRewardPossibility(int id)
	{
		FriendRewardPossibilities possibility = rewardPossibilities.Find(obj => obj.ID == id);
		possibility.SpriteOpened.gameObject.SetActive(true);
		possibility.SpriteCheck.gameObject.SetActive(true);
	}
	
	public void OnClickAccept()
	{
		FriendRewardManager.AcceptRewardsRequest();
	}
}
