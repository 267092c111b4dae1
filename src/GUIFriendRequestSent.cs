/*
 * On opening, puts the chosen player's name into the translated friend-request-sent text.
 */
using UnityEngine;

public class GUIFriendRequestSent : GUIBase
{
	[SerializeField] private UILabel labelDescription;
	
	public override void Open ()
	{
		base.Open ();
		labelDescription.text = TranslationManager.GetTranslation("relations_sentFriendRequest_desc").Replace("%%VARIABLE%%", RelationsManager.ActualChosenPlayerName);
	}
}
