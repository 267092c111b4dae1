/*
 * Confirmation popup for sending a friend request. On opening it puts the chosen player's name
 * into the translated text, and Send issues the request and closes.
 */
using UnityEngine;

public class GUIFriendRequest : GUIBase
{
	[SerializeField] private UILabel labelDescription;
	
	public override void Open ()
	{
		base.Open ();
		labelDescription.text = TranslationManager.GetTranslation("relations_sendFriendRequest_desc").Replace("%%VARIABLE%%", RelationsManager.ActualChosenPlayerName);
	}
	
	public void OnClickSend()
	{
		RelationsManager.AddFriendRequest();
		Close();
	}
}
