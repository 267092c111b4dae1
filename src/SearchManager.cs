using UnityEngine;
using System.Collections.Generic; 

//----------------------------------------------
//
// The Search Manager handles the display and functionality of the friend finder
//
//----------------------------------------------

public class SearchManager : MonoBehaviour 
{
	/// <summary>
	/// Set in Initialize and read by ClickPlayer and ClickClose, so it holds until the next search
	/// opens.
	/// </summary>
	public enum SearchMode {Friends, Ignores, Message, Highscore}
	public static SearchMode ActualSearchMode {get; private set;}
	
	private static SearchManager instance;
	private RelationsManager.RelatedPlayer selectedPlayer;
	
	void Awake () 
	{
		instance = this;
	}
	
	//---------------------------------------------------------------------
	// This method handles the search window without any keywords
	// Will be called by RelationsManager.ClickSearchPlayer
	//---------------------------------------------------------------------
	public static void Initialize(SearchMode searchMode)
	{	
		ActualSearchMode = searchMode;
		
		GameManager.OpenSearchMenu();
	}
	
	
	
	//---------------------------------------------------------------------
	// This method requests an random search suggestions from the server
	// Will be called by an input in the search gui
	//---------------------------------------------------------------------
	public static void GetRandomSearchSuggestionRequest()
	{
		NetworkRequests.GetRandomSearchSuggestion();
	}
	
	//---------------------------------------------------------------------
	// This method requests an search for players matching a certain string (playerName)
	// -> Will be called by an input in the search gui
	//---------------------------------------------------------------------
	public static void SearchPlayersRequest(string playerName)
	{
		NetworkRequests.SearchPlayers(playerName);
	}
	
	//---------------------------------------------------------------------
	// This method handles the network response after searxhing for players
	// Will be called by a network request
	//---------------------------------------------------------------------
	public static void SearchPlayersCallback(List<RelationsManager.RelatedPlayer> players)
	{
		((GUISearchMenu)GameManager.GetGUIElement(typeof(GUISearchMenu))).ShowPlayers(players);
	}
	
	
	
	
	//---------------------------------------------------------------------
	// This method handles a certain search mode and uses the selected friend
	// Will be called by "add friend" button in the RBP list of the search gui
	//---------------------------------------------------------------------
	public static void ClickPlayer(RelationsManager.RelatedPlayer player)
	{
		// Stored on the instance because the ignore popup button calls ClickAddToIgnores by name
		// on this object later.
		instance.selectedPlayer = player;
		
		// All popup buttons result now don't lead to the Profile.
		// If the player wants to cancel he will be send back to the profile.
		PopupManager.ChangePopupNumber(1);
		
		switch (ActualSearchMode)
		{
		case SearchMode.Friends:
			instance.ClickAddToFriends();
			break;
		case SearchMode.Ignores:
			// Ignoring asks for confirmation first. Choosing "Yes" calls ClickAddToIgnores through
			// the named button method, so renaming that method breaks the button.
			PopupManager.NewPopup(TranslationManager.GetTranslation("popup_ignore_desc").Replace("%%VARIABLE%%", player.Name), 
			                     new PopupManager.PopupButton(TranslationManager.GetTranslation("Yes"), instance, "ClickAddToIgnores"), new PopupManager.PopupButton(TranslationManager.GetTranslation("btn_nein")));
			break;
		case SearchMode.Message:
			instance.ClickWriteMessage();
			break;
		case SearchMode.Highscore:
			instance.ClickSearchInHighscore();
			break;
		}
		
		PopupManager.ChangePopupNumber(0);
	}
	
	//---------------------------------------------------------------------
	// This method handles the close button in the title menu, depending on which searchmode is selected
	// Will be called by a button in the GUIRBPSearch (search gui)
	//---------------------------------------------------------------------
	public static void ClickClose()
	{
		// Message and Highscore return to the screen that started the search. Friends and Ignores
		// only close the window.
		switch (ActualSearchMode)
		{
		case SearchMode.Message:
			MessageManager.Initialize(MessageManager.Tab.MessageWrite);
			break;
		case SearchMode.Highscore:
			GameManager.OpenProfileMenu();
			((GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu))).ChangeTabToHighscore();
			HighscoreManager.Initialize();
			break;
		default:
			GameManager.CloseOpenWindow();
			break;
		}
	}
	
	
	
	
	//----------------------------------------------------------------
	// These 4 methods handling the choosen actions after choosing a player
	// Will be called in the "ClickPlayer" method
	//----------------------------------------------------------------
	public void ClickAddToFriends()
	{
		// The search window is closed before the friend-request popup opens.
		GameManager.CloseOpenWindow();
		RelationsManager.AddFriendRequestPopup(selectedPlayer.Name);
	}
	
	public void ClickAddToIgnores()
	{
		GameManager.CloseOpenWindow();
		RelationsManager.AddIgnoreRequest(selectedPlayer.Name);
	}
	
	public void ClickWriteMessage()
	{
		GameManager.CloseOpenWindow();
		MessageManager.SearchPlayerCallback(selectedPlayer);
	}
	
	/// <summary>
	/// Unlike the other three actions, this does not close the window first. It opens the profile
	/// menu and searches the highscore by the selected name.
	/// </summary>
	public void ClickSearchInHighscore()
	{
		GameManager.OpenProfileMenu();
		((GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu))).ChangeTabToHighscore();
		HighscoreManager.Initialize(selectedPlayer.Name);
	}
	
}
