using UnityEngine;
using System.Collections.Generic;

//----------------------------------------------
//
// The Relations Manager uses lists to display all players connected to the local player 
// (friends, ignores, request ingoing and outgoing)
//
// The Relations Manager also meets Social requests from the network, like adding, declining and accepting friends, or ignoring players
//
//----------------------------------------------

public class RelationsManager : MonoBehaviour 
{

	/// <summary>
	/// These lists stay null until the first relation-list callback, so methods that search them
	/// need InitializeCallback to have run.
	/// </summary>
	public static List<RelatedPlayer> PlayersOwnInvite {get; private set;}
	public static List<RelatedPlayer> PlayersInvite		{get; private set;}
	public static List<RelatedPlayer> PlayersBlock {get; private set;}
	public static List<RelatedPlayer> PlayersFriend {get; private set;}
	public static int Slots {get; private set;}
	public static int SlotPrice {get; private set;}
	public static int OpenFriendInvites {get; private set;}
	public static RelatedPlayer ActualChosenRelatedPlayer {get; private set;}
	public static string ActualChosenPlayerName {get; private set;}
	/// <summary>
	/// Read only by FinishAllVisitsRequest as a coin price. It stays 0 until another request sets
	/// it.
	/// </summary>
	public static int FinishAllVisitsCost {get; set;} //This value will be set by an other request
	
	[SerializeField] private AudioClip soundAddSlot;
	
	/// <summary>
	/// The numeric values are fixed explicitly, so keep them stable when adding members.
	/// </summary>
	public enum VisitStatus{NoVisit = 0, PlayerVisitedFriend = 1, FriendVisitedPlayer = 2, CompletedVisit = 3, NewFriend = 4}

	/// <summary>
	/// Set in Awake. AddFriendSlotConfirmation reads its sound clip, so a RelationsManager must
	/// exist in the scene.
	/// </summary>
	private static RelationsManager instance;
	
	
	//---------------------------------------------------------------------
	// This clas contains all connected data to a friend or an other player
	//---------------------------------------------------------------------
	public class RelatedPlayer	
	{
		public int ID;
		public string Name;
		public int Avatar;
		public int Level;
		public int Points;
		public bool Blocked;
		public VisitStatus Visit;
	}
	
	
	//---------------------------------------------------------------------
	// This struct stores the different visits log entries for each friend
	// This will be displayed in the friendvisitinfowindow
	//---------------------------------------------------------------------
	public struct VisitStatusPerDate
	{
		public string Date;
		public VisitStatus Visit;
	}
	
	void Awake () 
	{
		instance = this;
	}
	
	/// <summary>
	/// Only sends the request. The lists and the GUI update later, in InitializeCallback.
	/// </summary>
	public static void Initialize () 
	{
		NetworkRequests.GetRelationList();
	}
	
	
	//---------------------------------------------------------------------
	// This method assigns the player lists and uses them to open the GUIRelations
	// -> Will be called after a network request
	//---------------------------------------------------------------------
	public static void InitializeCallback(List<RelatedPlayer> playersOwnInvite, List<RelatedPlayer> playersInvite, List<RelatedPlayer> playersBlock, List<RelatedPlayer> playersFriend, int slotPrice) 
	{
		// The menu is opened before the lists are assigned, and GUIRelations.Initialize runs last,
		// after all data is in place.
		GameManager.OpenRelationsMenu();
		
		PlayersOwnInvite = playersOwnInvite;
		PlayersInvite = playersInvite;
		PlayersBlock = playersBlock;
		PlayersFriend = playersFriend;
		SlotPrice = slotPrice;
		
		// The badge count comes from the size of the incoming invite list.
		SetOpenFriendInvites();
		
		((GUIRelations)GameManager.GetGUIElement(typeof(GUIRelations))).Initialize();
	}
	
	//---------------------------------------------------------------------
	// This method determines the amount of new slots the player has bought
	// -> Will be called after a network request (also in GameManager)
	//---------------------------------------------------------------------
	public static void SetSlots(int slots, int slotPrice = 0)
	{
		SlotPrice = slotPrice;
		Slots = slots;
		
		// Refresh relations window
		if (GameManager.ActualGameState == GameManager.GameState.Relations)
			((GUIRelations)GameManager.GetGUIElement(typeof(GUIRelations))).Initialize();
	}
	
	//---------------------------------------------------------------------
	// This method sets the amount of open friend invites the local player have
	// -> Will be called after a network request
	//---------------------------------------------------------------------
	public static void SetOpenFriendInvites(int openFriendInvites)
	{
		OpenFriendInvites = openFriendInvites;
		
		((GUIActionBar)GameManager.GetGUIElement(typeof(GUIActionBar))).UpdateUserStatus();
	}
	
	//---------------------------------------------------------------------
	// This method sets the amount of open friend invites the local player have also using PlayersInvite
	//---------------------------------------------------------------------
	public static void SetOpenFriendInvites()
	{
		// Skipped before the first list load, so the last count set explicitly is kept.
		if (PlayersInvite != null) 
			SetOpenFriendInvites(PlayersInvite.Count);
	}
	
	//---------------------------------------------------------------------
	// This method handles the localy set name of a RBP
	// This method opens a gui to double check if the player really wants to be a friend with this person
	//---------------------------------------------------------------------
	public static void AddFriendRequestPopup(string playerName)
	{
		// Stored so AddFriendRequest, called later from GUIFriendRequest, knows which name to
		// send.
		ActualChosenPlayerName = playerName;
		
		GameManager.GetGUIElement(typeof(GUIFriendRequest)).Open();
	}
	
	
	
	
	
	//---------------------------------------------------------------------
	// This method requests an add friend request to the server (giving the RBP name, wich will be set in an other method)
	// -> Will be called by a button in GUIFriendRequest
	//---------------------------------------------------------------------
	public static void AddFriendRequest()
	{
		NetworkRequests.RequestFriend(ActualChosenPlayerName);
	}
	
	//---------------------------------------------------------------------
	// This method handles the network response from the add friend request
	// -> Will be called by a network request
	//---------------------------------------------------------------------
	public static void AddFriendCallback(string warning)
	{
		// An empty or null warning means success. Any other value is used as a translation key
		// suffix, for example "popup_" followed by the warning.
		if (string.IsNullOrEmpty(warning))
		{
			GameManager.GetGUIElement(typeof(GUIFriendRequestSent)).Open();
		}
		else
		{
			PopupManager.NewPopup(TranslationManager.GetTranslation("popup_" + warning), TranslationManager.GetTranslation("Okay"));
		}
	}
	
	
	
	
	
	//---------------------------------------------------------------------
	// This method request an ignore request to the server (giving the RBP name, wich will be set in an other method)
	// -> Will be called by a button in the friend finder (search manager)
	//---------------------------------------------------------------------
	public static void AddIgnoreRequest(string playerName)
	{
		// Kept so AddIgnoreCallback can put the name into the success text.
		ActualChosenPlayerName = playerName;
		
		NetworkRequests.BlockPlayer(playerName, true, true);
	}
	
	//---------------------------------------------------------------------
	// This method handles the network response from the ignore request
	// -> Will be called by a network request
	//---------------------------------------------------------------------
	public static void AddIgnoreCallback(string warning)
	{
		if (string.IsNullOrEmpty(warning))
		{
			// Show popup about succesfully ignored RBP
			PopupManager.NewPopup(TranslationManager.GetTranslation("relations_popup_playerIgnoreAdded").Replace("%%VARIABLE%%", ActualChosenPlayerName), TranslationManager.GetTranslation("Okay"));
		}
		else
		{
			PopupManager.NewPopup(TranslationManager.GetTranslation("popup_" + warning), TranslationManager.GetTranslation("Okay"));
		}
	}
	
	
	
	
	
	//---------------------------------------------------------------------
	// This method handles a friend request sended to the loca player and sets the RBP as an actual friend
	// -> Will be called by a button in the friend tab of the relations window
	//---------------------------------------------------------------------
	public static void AcceptFriendRequest(int playerID)
	{
		// Only IDs found in PlayersInvite are sent. The found entry is kept for the callbacks, and
		// an unknown ID does nothing.
		ActualChosenRelatedPlayer = PlayersInvite.Find(obj => obj.ID == playerID);
		
		if (ActualChosenRelatedPlayer != null)
		{
			NetworkRequests.AcceptFriendRequest(playerID);
		}
	}
	
	//---------------------------------------------------------------------
	// This method handles the network response from the RBP and sets the RBP as an actual friend
	// -> Will be calledby a network request
	//---------------------------------------------------------------------
	public static void AcceptFriendCallback(string warning)
	{
		if (string.IsNullOrEmpty(warning))
		{
			GameManager.GetGUIElement(typeof(GUIFriendRequestAccepted)).Open();
			
			((GUIRelations)GameManager.GetGUIElement(typeof(GUIRelations))).OpenTab = 1;
			
			Initialize();
			
		}
		else
		{
			PopupManager.NewPopup(TranslationManager.GetTranslation("popup_" + warning), TranslationManager.GetTranslation("Okay"));
		}
	}
	
	
	//---------------------------------------------------------------------
	// This method handles an incoming friend request from the server and deletes it
	// -> Will be called by a button in the friend tab of the relations window
	//---------------------------------------------------------------------
	public static void DeclineFriendRequest(int playerID)
	{
		// The callback reads ActualChosenRelatedPlayer.Name, so this lookup must succeed before
		// the request goes out.
		ActualChosenRelatedPlayer = PlayersInvite.Find(obj => obj.ID == playerID);
		
		if (ActualChosenRelatedPlayer != null)
		{	
			NetworkRequests.DeclineFriendRequest(playerID);
		}
	}
	
	//---------------------------------------------------------------------
	// This method handles the network response from the RBP and disposes the friend request
	// -> Will be called by a network request
	//---------------------------------------------------------------------
	public static void DeclineFriendCallback(string warning)
	{
		if (string.IsNullOrEmpty(warning))
		{
			// Depends on ActualChosenRelatedPlayer still holding the player chosen in
			// DeclineFriendRequest.
			PopupManager.NewPopup(TranslationManager.GetTranslation("relations_popup_friendRequestDeclined").Replace("%%VARIABLE%%", ActualChosenRelatedPlayer.Name), TranslationManager.GetTranslation("Okay"));
			
			((GUIRelations)GameManager.GetGUIElement(typeof(GUIRelations))).OpenTab = 1;
			
			Initialize();
		}
		else
		{
			PopupManager.NewPopup(TranslationManager.GetTranslation("popup_" + warning), TranslationManager.GetTranslation("Okay"));
		}
	}
	
	
	
	
	//---------------------------------------------------------------------
	// This method cancels the friendship and shows a popup to receive information about the ignore status
	// -> Will be triggered in GUIFriendListElement
	//---------------------------------------------------------------------
	public static void ShowCancelFriendshipPopup(RelatedPlayer player)
	{
		// Stored so CancelFriendshipCallback can show this player's name.
		ActualChosenRelatedPlayer = player;
		
		((GUICancelFriendship)GameManager.GetGUIElement(typeof(GUICancelFriendship))).Initialize(player);
	}
	
	//---------------------------------------------------------------------
	// This method requests a network cancel friendship request using the RBP ID and the 2 bool parameters
	// -> Will be called by a button in the cancel relations gui
	//---------------------------------------------------------------------
	public static void CancelFriendshipRequest(int playerID, bool blockRequests, bool blockMessages)
	{
		NetworkRequests.CancelFriendship(playerID, blockRequests, blockMessages);
	}
	
	//---------------------------------------------------------------------
	// This method handles the network response after cancelin a friendship request	
	// -> Will be called by a network request
	//---------------------------------------------------------------------
	public static void CancelFriendshipCallback(string warning)
	{
		if (string.IsNullOrEmpty(warning))
		{
			//This popup displays the succesfully canceled friendship
			PopupManager.NewPopup(TranslationManager.GetTranslation("relations_popup_friendshipCanceled").Replace("%%VARIABLE%%", ActualChosenRelatedPlayer.Name), TranslationManager.GetTranslation("Okay"));
			
			Initialize();
			
			// If the local player is visiting a friend, he should be redirected to his own farm
			GameManager.GetGUIElement(typeof(GUIFriendInfo)).Close();
			if (GameManager.ActualVisitedFriendID != null)
				GameManager.GoBackToOwnFarm();
		}
		else
		{
			PopupManager.NewPopup(TranslationManager.GetTranslation("popup_" + warning), TranslationManager.GetTranslation("Okay"));
		}
	}
	
	
	
	
	//---------------------------------------------------------------------
	// This method requests a network cancel friendship request using the RBP ID with no ignore status
	// -> Will be called in the SearchManager (friend finder)
	//---------------------------------------------------------------------
	public static void CancelFriendRequestRequest(int playerID)
	{
		// Both block flags are always false here, so cancelling an outgoing request never blocks
		// the player.
		NetworkRequests.CancelFriendRequest(playerID, false, false);
	}
	
	//---------------------------------------------------------------------
	// This method handles the network response after cancelin a friendship request
	// -> Will be called by a network request
	//---------------------------------------------------------------------
	public static void CancelFriendRequestCallback(string warning)
	{
		// The warning is ignored, and the list is reloaded whether the cancel succeeded or failed.
		Initialize();
	}
	

	
	
	
	//--------------------------------------------------------------------------
	// This method requests an unblock request to the server by using the RBPs ID
	// -> Will be called by a button in the relations window
	// -> Triggered by clicking the unblock "button" of a RBP in the friend tab of the relations gui
	//--------------------------------------------------------------------------
	public static void UnblockPlayerRequest(int playerID)
	{
		// Unblocking only works for IDs in the current block list, and the match is kept for the
		// callback's popup.
		ActualChosenRelatedPlayer = PlayersBlock.Find(obj => obj.ID == playerID);
		
		if (ActualChosenRelatedPlayer != null)
			NetworkRequests.UnblockPlayer(playerID, true, true);
	}
	
	//---------------------------------------------------------------------
	// This method handles the network response after unblocking a RBP
	// -> Will be called by a network request
	//---------------------------------------------------------------------
	public static void UnblockPlayerCallback(string warning)
	{
		if (string.IsNullOrEmpty(warning))
		{
			PopupManager.NewPopup(TranslationManager.GetTranslation("relations_popup_playerIgnoreRemoved").Replace("%%VARIABLE%%", ActualChosenRelatedPlayer.Name), TranslationManager.GetTranslation("Okay"));
			Initialize();
		}
		else
		{
			PopupManager.NewPopup(TranslationManager.GetTranslation("popup_" + warning), TranslationManager.GetTranslation("Okay"));
		}
	}
	
	
	
	
	
	//---------------------------------------------------------------------
	// This method handles an incoming adding RBB slot request
	//---------------------------------------------------------------------
	public static void AddFriendSlotRequest()
	{
		GameManager.GetGUIElement(typeof(GUIAddFriendSlot)).Open();
	}
	
	//---------------------------------------------------------------------
	// This method handles the confirmation askinf if the local player wants to buy a friend slot
	// -> Will be called by a button in GUIAddFriendSlot
	//---------------------------------------------------------------------
	public static void AddFriendSlotConfirmation()
	{
		// Checked on the client against SlotPrice before the request. The sound plays when the
		// request is sent, not when the server confirms.
		if (GameManager.Player.Coins >= SlotPrice)
		{
			// The answer arrives through GameManager and ends in SetSlots, not in a callback in
			// this class.
			NetworkRequests.AddFriendSlot(); //the response will ba a callback in GameManager
			AudioManager.PlaySound(instance.soundAddSlot,1f);
		}
		else
		{
			GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
		}
	}
	
	
	
	//-----------------------------------------------------------------------------
	// This method triggers the RBP finder(searchmanager) with a certain search mode, that handles which action will be done afterwards
	// -> Will be called by "btn_friendsSearch", "ignore btn in the ignores tab" and "plus button in the messages tab"
	//-----------------------------------------------------------------------------
	public static void ClickSearchPlayer(SearchManager.SearchMode searchMode)
	{
		((GUIBottom) GameManager.GetGUIElement(typeof (GUIBottom))).OnClickClose();
		
		// The search mode decides what SearchManager.ClickPlayer does with the chosen player.
		SearchManager.Initialize(searchMode);
	}
	
	//------------------------------------------------------------
	// This method determines the next visit player from the ID list (relations window)
	//------------------------------------------------------------
	public static void VisitNextFarm()
	{
		// Needs an active visit, because .Value throws when ActualVisitedFriendID is null. If the
		// ID is missing from the list, FindIndex gives -1, which becomes 0, the first friend. Past
		// the last friend it wraps to 0.
		int index = PlayersFriend.FindIndex(obj => obj.ID == GameManager.ActualVisitedFriendID.Value);
		index = (index + 1 < PlayersFriend.Count) ? ++index : 0;
		
		GameManager.VisitFriendFarmRequest(PlayersFriend[index].ID);
	}
	
	//------------------------------------------------------------
	// This method determines the previous visit player from the ID list (relations window)
	//------------------------------------------------------------
	public static void VisitPreviousFarm()
	{
		int index = PlayersFriend.FindIndex(obj => obj.ID == GameManager.ActualVisitedFriendID.Value);
		// Wraps from the first friend to the last. A missing ID (-1) also picks the last friend.
		// An empty list indexes -1 and throws.
		index = (index > 0) ? --index : PlayersFriend.Count - 1;
		
		GameManager.VisitFriendFarmRequest(PlayersFriend[index].ID);
	}
	
	
	
	
	//------------------------------------------------------------
	// This method handles the soul skillet visit skill
	//
	// Will be called in the relations window and the profile window
	//------------------------------------------------------------
	public static void FinishAllVisitsRequest()
	{
		// If there are friends that the player hasn't visited yet
		if (PlayersFriend.Exists(obj => (obj.Visit == VisitStatus.NoVisit) || (obj.Visit == VisitStatus.FriendVisitedPlayer)))
		{
			if (GameManager.Player.Coins >= FinishAllVisitsCost)
			{
				NetworkRequests.InstantFinishAllVisits();
			}
			else
			{
				GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
			}
		}
		// If there are friends but the player already visited them
		else if (PlayersFriend.Count > 0)
		{
			PopupManager.NewPopup(TranslationManager.GetTranslation("relations_playersAlreadyVisited"), TranslationManager.GetTranslation("Okay"));
		}
		// Free loading messgae in case there are no friends
		else
		{
			PopupManager.NewPopup(TranslationManager.GetTranslation("relations_noFriends"), TranslationManager.GetTranslation("Okay"));
		}
	}
	
	
	
	
	
	
	//------------------------------------------------------------
	// This method handles the rewards after performing the soul skillet visit skill
	// -> Will be called by a network request
	//------------------------------------------------------------
	public static void FinishAllVisitsCallback(int money, int experience, List<ProductionManager.Item> items)
	{
		// Money and experience arrive as new totals. Subtracting the current player values gives
		// the gain, for example 1500 - 1200 = 300 money, so GameManager.Player must not be updated
		// before this line.
		Initialize();
		
		// If the local player is visiting a friend, he should be redirected to his own farm
		if (GameManager.ActualVisitedFriendID != null)
			GameManager.GoBackToOwnFarm();
		
		((GUIFinishAllVisitsReward)GameManager.GetGUIElement(typeof(GUIFinishAllVisitsReward))).Initialize(money - GameManager.Player.Money, experience - GameManager.Player.Experience, items);
	}
	
	
	
	
	//------------------------------------------------------------
	// This method triggers the network request for the friend visit log for a certain RBP
	//
	// Will be called by a button inside the friend tab
	//------------------------------------------------------------
	public static void InitializeFriendInfoWindowRequest(RelatedPlayer player)
	{
		ActualChosenRelatedPlayer = player;
		// The window opens later in InitializeFriendInfoWindowCallback. ActualChosenRelatedPlayer
		// is the anchor for next and previous paging.
		NetworkRequests.GetFriendVisitLog(player.ID);
	}
	
	//------------------------------------------------------------
	// This method will get the next Related player from the friends lists and triggers an information request
	//
	// Will be called by a button inside the friend info window
	//------------------------------------------------------------
	public static void InitializeNextFriendInfoWindow()
	{
		// Steps forward with wrap-around, then skips one entry with ID 0. Only one skip is done,
		// so two ID-0 entries in a row are not both passed over.
		int index = PlayersFriend.FindIndex(obj => obj.ID == ActualChosenRelatedPlayer.ID);
		index = (index + 1 < PlayersFriend.Count) ? ++index : 0;
		
		// There cannt be 2 friends with the same ID, if the local player is acumulating friends
		// This first ID should only be given by the network request if the local player wants his own information
		if (PlayersFriend[index].ID == 0)
			index = (index + 1 < PlayersFriend.Count) ? ++index : 0;
		
		InitializeFriendInfoWindowRequest(PlayersFriend[index]);
	}
	
	//------------------------------------------------------------
	// This method will get the previous Related player from the friends lists and triggers an information request
	//
	// Will be called by a button inside the friend info window
	//------------------------------------------------------------
	public static void InitializePreviousFriendInfoWindow()
	{
		int index = PlayersFriend.FindIndex(obj => obj.ID == ActualChosenRelatedPlayer.ID);
		// Steps backward with wrap-around and skips a single ID-0 entry, matching
		// InitializeNextFriendInfoWindow.
		index = (index > 0) ? --index : PlayersFriend.Count - 1;
		
		// There cannt be 2 friends with the same ID, if the local player is acumulating friends
		// This first ID should only be given by the network request if the local player wants his own information
		if (PlayersFriend[index].ID == 0)
			index = (index > 0) ? --index : PlayersFriend.Count - 1;
		
		InitializeFriendInfoWindowRequest(PlayersFriend[index]);
	}
	
	//------------------------------------------------------------
	// This method handles the callback from a network request and sorts the values so the newest visit will be displayed at first
	//
	// Will be called by a network request
	//------------------------------------------------------------
	public static void InitializeFriendInfoWindowCallback(List<VisitStatusPerDate> visits)
	{		
		// Negates an ordinal case-insensitive comparison to sort descending. This gives newest
		// first only if Date strings sort by text in date order (for example year first).
		visits.Sort((x, y) => -string.Compare(x.Date, y.Date, System.StringComparison.OrdinalIgnoreCase));
		((GUIFriendInfo)GameManager.GetGUIElement(typeof (GUIFriendInfo))).Initialize(visits);
	}
	
}
