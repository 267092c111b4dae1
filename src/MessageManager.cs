/*
 * Runs the in-game mail. It tracks the open tab, the page, the chosen addressee and the last
 * loaded message list. Initialize sends the inbox or outbox tab to a page request, and opens the
 * write form with no addressee for the write tab. InitializeCallback stores the messages, computes
 * the page count and shows the subset that matches the tab. The unread count is recomputed from
 * the loaded inbox list after loads and after a message is opened, or set directly, and each
 * change is pushed to the action bar and message menu.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageManager : MonoBehaviour
{
	public enum Tab
	{
		MessageWrite = 0,
		MessageInbox = 1,
		MessageOutbox = 2
	}
	
	
	public static List<MessageManager.Message> Messages { get; private set;}
	
	public static MessageManager.Tab ActualTab { get; private set;}
	
	public static string ActualPlayer { get; private set;}
	
	public static int ActualPage { get; private set;}
	
	public static int UnreadMessages { get; private set;}
	
	
	public static void Initialize (MessageManager.Tab tab, int page = 0)
	{
		MessageManager.ActualTab = tab;
		MessageManager.ActualPage = page;
		
		// The write tab goes through the string overload with null, which clears any previously
		// chosen addressee.
		if (MessageManager.ActualTab == MessageManager.Tab.MessageWrite)
			MessageManager.Initialize ((string)null);
		else if (MessageManager.ActualTab == MessageManager.Tab.MessageInbox)
			NetworkRequests.LoadInbox (page);
		else
			NetworkRequests.LoadOutbox (page);
	}


	/// <summary>
	/// Changes the page within the current tab.
	/// </summary>
	public static void Initialize (int page)
	{
		MessageManager.Initialize (ActualTab, page);
	}
	
	
	/// <summary>
	/// Also reached from a player search with that player's name. A null or empty name makes
	/// SendMessageRequest show an error popup.
	/// </summary>
	public static void Initialize (string player)
	{
		MessageManager.ActualPlayer = player;
		
		if (GameManager.ActualGameState != GameManager.GameState.Message)
			GameManager.OpenMessageMenu ();
		
		((GUIMessageMenu)GameManager.GetGUIElement (typeof (GUIMessageMenu))).ShowWriteMessageMenu ();
	}
	
	
	public static void InitializeCallback (List<MessageManager.Message> messages, int messageAmount, int messagesPerPage)
	{
		MessageManager.Messages = messages;
		
		// Number of pages, rounded up: 45 messages at 20 per page gives 2.25, so 3.
		int page = Mathf.CeilToInt (messageAmount / (float)messagesPerPage);
		
		if (GameManager.ActualGameState != GameManager.GameState.Message)
			GameManager.OpenMessageMenu ();
		
		// With the write tab active, nothing is shown, but the list is still stored and counted.
		if (ActualTab == MessageManager.Tab.MessageInbox)
			((GUIMessageMenu)GameManager.GetGUIElement (typeof (GUIMessageMenu))).ShowMessageInbox (MessageManager.Messages.FindAll (obj => obj.IsInbox), page);
		else if (ActualTab == MessageManager.Tab.MessageOutbox)
			((GUIMessageMenu)GameManager.GetGUIElement (typeof (GUIMessageMenu))).ShowMessageOutbox (MessageManager.Messages.FindAll (obj => !obj.IsInbox), page);
		

		SetUnreadMessages ();
	}
	
	
	/// <summary>
	/// Sets the count, then refreshes both the action bar and the message menu.
	/// </summary>
	public static void SetUnreadMessages (int unreadMessages)
	{
		MessageManager.UnreadMessages = unreadMessages;
		
		((GUIActionBar)GameManager.GetGUIElement (typeof (GUIActionBar))).UpdateUserStatus ();
		
		((GUIMessageMenu)GameManager.GetGUIElement (typeof (GUIMessageMenu))).UpdateOpenMessages ();
	}
	
	
	public static void SetUnreadMessages ()
	{
		// Only the inbox's page counts (none when it is empty); the outbox's leaves the count as it was.
		if (MessageManager.Messages != null && MessageManager.ActualTab == MessageManager.Tab.MessageInbox) {
			int unreadMessagesAmount = 0;
			
			foreach (MessageManager.Message message in MessageManager.Messages) {
				if (message.IsInbox && message.IsNew) {
					unreadMessagesAmount++;
				}
			}

			MessageManager.SetUnreadMessages (unreadMessagesAmount);
		}
	}
	
	
	public static void SendMessageRequest (string subject, string message)
	{
		// Checked in order, with one popup for the first failure: missing addressee, then a
		// subject or a text of one character or less.
		if (string.IsNullOrEmpty (MessageManager.ActualPlayer))
			PopupManager.NewPopup (TranslationManager.GetTranslation ("messages_error_playerMissing"), TranslationManager.GetTranslation ("Okay"));
		else if (subject.Length <= 1)
			PopupManager.NewPopup (TranslationManager.GetTranslation ("messages_error_subjectMissing"), TranslationManager.GetTranslation ("Okay"));
		else if (message.Length <= 1)
			PopupManager.NewPopup (TranslationManager.GetTranslation ("messages_error_textMissing"), TranslationManager.GetTranslation ("Okay"));
		else {
			// The form is cleared as soon as the request is sent, before the server confirms it.
			NetworkRequests.SendMessage (MessageManager.ActualPlayer, subject, message);
			((GUIMessageMenu)GameManager.GetGUIElement (typeof (GUIMessageMenu))).ClearTextfields ();
		}
	}
	
	
	public static void DeleteMessageRequest (List<int> messageIDs)
	{
		NetworkRequests.DeleteMultipleMessages (messageIDs);
	}
	
	
	public static void ShowMessageRequest (int messageID)
	{
		// The message is marked read locally before loading, so SetUnreadMessages in
		// ShowMessageCallback counts it no longer.
		MessageManager.Messages.Find (obj => obj.ID == messageID).IsNew = false;
		NetworkRequests.LoadMessage (messageID);
	}
	
	
	public static void SendMessageCallback ()
	{
		// %%VARIABLE%% in the translation is replaced by the addressee's name, and the first
		// outbox page is loaded next.
		PopupManager.NewPopup (TranslationManager.GetTranslation ("messages_messageSent").Replace ("%%VARIABLE%%", MessageManager.ActualPlayer), TranslationManager.GetTranslation ("Okay"));
		MessageManager.Initialize (MessageManager.Tab.MessageOutbox, 0);
	}
	
	
	public static void ShowMessageCallback (MessageManager.Message message)
	{
		((GUIPlayerMessage)GameManager.GetGUIElement (typeof (GUIPlayerMessage))).Initialize (message);

		SetUnreadMessages ();
	}
	
	
	public static void DeleteMessageCallback ()
	{
		// Only the tab is changed; no list is reloaded here.
		MessageManager.ActualTab = MessageManager.Tab.MessageInbox;
	}
	
	
	public static void SearchPlayerRequest ()
	{
		SearchManager.Initialize (SearchManager.SearchMode.Message);
	}
	
	
	public static void SearchPlayerCallback (RelationsManager.RelatedPlayer player)
	{
		MessageManager.Initialize (player.Name);
	}
	
	
	public class Message
	{
		public int ID;
		
		public int PlayerID;
		
		public string PlayerName;
		
		public bool IsInbox;
		
		public bool IsNew;
		
		public int Timestamp;
		
		public string Subject;
		
		public string Text;
	}
}
