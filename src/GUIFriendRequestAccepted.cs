/*
 * On opening, puts the chosen related player's name into the translated friend-request-accepted
 * text and shows that player's avatar sprite.
 */
using UnityEngine;

public class GUIFriendRequestAccepted : GUIBase
{
	[SerializeField] private UILabel labelDescription;
	[SerializeField] private UISprite spriteIcon;
	
	public override void Open ()
	{
		base.Open ();
		labelDescription.text = TranslationManager.GetTranslation("relations_popup_friendRequestAccepted").Replace("%%VARIABLE%%", RelationsManager.ActualChosenRelatedPlayer.Name);
		spriteIcon.spriteName = "Kunde_" + RelationsManager.ActualChosenRelatedPlayer.Avatar;
	}
}
