/*
 * Shows the chosen friend's name, avatar and a day-by-day history of visits, and passes button
 * clicks to the relations, game and message managers. Each DateInfo row shows a date label and two
 * hearts, one for the player's visit and one for the friend's. Initialize reads visits in row
 * order: the first two rows are labelled today and yesterday, and later rows show their own dates.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GUIFriendInfo : GUIBase
{	
	[SerializeField] private UILabel playerName;
	[SerializeField] private UISprite spritePlayerIcon;
	[SerializeField] private List<DateInfo> dateInfos = new List<DateInfo>();
	
	/// <summary>
	/// One row of the visit history, serializable so its UI references can be set in the inspector.
	/// </summary>
	[Serializable]
	private class DateInfo
	{
		[SerializeField] private UILabel labelDate;
		[SerializeField] private UISprite spriteYourVisit;
		[SerializeField] private UISprite spriteFriendsVisit;
		
		public void Initialize(RelationsManager.VisitStatusPerDate visitStatus)
		{
			// When the system language is German, the yyyy-MM-dd date string is reformatted to
			// dd.MM.yyyy; in other languages the raw string is shown.
			labelDate.text = Application.systemLanguage == SystemLanguage.German ? TimeAddon.ConvertDateString(visitStatus.Date, "yyyy-MM-dd", "dd.MM.yyyy") : visitStatus.Date;
			
			SetSprites(visitStatus.Visit);
		}
		
		public void Initialize(RelationsManager.VisitStatus visitStatus, bool isToday)
		{
			labelDate.text = TranslationManager.GetTranslation(isToday ? "friendInfo_today" : "friendInfo_yesterday");
			
			SetSprites(visitStatus);
		}
		
		private void SetSprites(RelationsManager.VisitStatus visitStatus)
		{
			// A completed visit fills both hearts, a one-sided visit fills only that side's heart,
			// and any other status leaves both empty.
			spriteYourVisit.spriteName = (visitStatus == RelationsManager.VisitStatus.CompletedVisit || visitStatus == RelationsManager.VisitStatus.PlayerVisitedFriend) ? "heart3" : "heart0";
			spriteFriendsVisit.spriteName = (visitStatus == RelationsManager.VisitStatus.CompletedVisit || visitStatus == RelationsManager.VisitStatus.FriendVisitedPlayer) ? "heart3" : "heart0";
		}
	}
	
	public void Initialize(List<RelationsManager.VisitStatusPerDate> visits)
	{
		Open();
		playerName.text = RelationsManager.ActualChosenRelatedPlayer.Name;
		spritePlayerIcon.spriteName = "Kunde_" + RelationsManager.ActualChosenRelatedPlayer.Avatar;
		
		// visits must have at least as many entries as dateInfos, because every row reads the
		// visit at its own index.
		dateInfos[0].Initialize(visits[0].Visit, true);
		dateInfos[1].Initialize(visits[1].Visit, false);
		
		for(int i = 2; i < dateInfos.Count; ++i)
		{
			dateInfos[i].Initialize(visits[i]);
		}
	}
	
	public void OnClickToNextFriend()
	{
		RelationsManager.InitializeNextFriendInfoWindow();
	}
	
	public void OnClickToPreviousFriend()
	{
		RelationsManager.InitializePreviousFriendInfoWindow();
	}
	
	public void OnClickVisitFarm()
	{
		GameManager.VisitFriendFarmRequest(RelationsManager.ActualChosenRelatedPlayer.ID);
	}
	
	public void OnClickSendMessage()
	{
		Close();
		MessageManager.Initialize(RelationsManager.ActualChosenRelatedPlayer.Name);
	}
	
	public void OnClickCancelFriendship()
	{
		RelationsManager.ShowCancelFriendshipPopup(RelationsManager.ActualChosenRelatedPlayer);
	}
}
