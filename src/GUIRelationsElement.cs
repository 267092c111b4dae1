/*
 * One row of the relations list. Initialize stores the player and sets which buttons, sprites and
 * labels are visible for one of seven modes. The click handlers pass data, or its ID or name, to
 * RelationsManager, MessageManager or GameManager. GUIRelations creates the AddFriend, AddIgnore
 * and AddSlot rows without a player, so data is null there and only the handlers that do not read
 * it apply to those rows.
 */
using UnityEngine;

public class GUIRelationsElement : MonoBehaviour 
{
    public UILabel LabelName;
    public UILabel LabelLevel;
    public UILabel LabelAddSlotPrice;

    public UISprite SpriteIcon;
    public UISprite SpriteIgnore;
    public UISprite SpriteRequest;
    public UISprite SpriteQuestionMark;

    public UIButton ButtonShowPlayerInfo;
    public UIButton ButtonCancelRequest;
    public UIButton ButtonCancelIgnore;
    public UIButton ButtonSearchFriend;
    public UIButton ButtonSearchIgnore;
    public UIButton ButtonAddSlot;
    public UIButton ButtonVisitFriend;

    public UIWidget DisplayRequest;
    public UIWidget DisplayPlayer;
    public UISprite SpriteHeart;
    
    /// <summary>
    /// Player shown by this row; null for the placeholder modes.
    /// </summary>
    private RelationsManager.RelatedPlayer data;

    /// <summary>
    /// Initializes the Element with the provided mode and information
    /// </summary>
    /// <param name="mode">The mode this Element must use</param>
    /// <param name="player">Additional information, has no importance for add elements</param>
    public void Initialize(RelationsElementMode mode, RelationsManager.RelatedPlayer player = null)
    {
        data = player;

        //spriteicon
        if (data != null)
        {
            // Only player rows set an icon, using the same "Kunde_" prefix plus avatar number as
            // the profile.
            SpriteIcon.spriteName = "Kunde_" + data.Avatar;
        }
        
        //according buttons
        switch(mode)
        {
            case RelationsElementMode.Friend:
                DisplayPlayer.gameObject.SetActive(true);

                // The info button is hidden for a friend whose ID is 0.
                ButtonShowPlayerInfo.gameObject.SetActive(!(data.ID == 0));
                ButtonCancelRequest.gameObject.SetActive(false);
                ButtonCancelIgnore.gameObject.SetActive(false);
                ButtonSearchFriend.gameObject.SetActive(false);
                ButtonSearchIgnore.gameObject.SetActive(false);
                ButtonAddSlot.gameObject.SetActive(false);

                DisplayRequest.gameObject.SetActive(false);
                SpriteIgnore.gameObject.SetActive(false);
                SpriteRequest.gameObject.SetActive(false);
                SpriteQuestionMark.gameObject.SetActive(false);

                //visit button
                LabelName.text = player.Name;
                // Only Friend and Invite rows show a level.
                LabelLevel.gameObject.SetActive(true);
                LabelLevel.text = player.Level.ToString();

                SpriteHeart.gameObject.SetActive(true);
                // The heart sprite name is "heart" plus the integer value of Visit, so a value of
                // 2 gives "heart2".
                SpriteHeart.spriteName = "heart" + (int)data.Visit;
                // Friend is the only mode that enables the visit button; every other mode disables
                // it.
                ButtonVisitFriend.isEnabled = true;

                break;

            case RelationsElementMode.AddFriend:
                // The placeholder modes set only a subset of widgets. The rest keep the prefab's
                // state, which works because each row is a new instance initialized once by
                // GUIRelations.
                DisplayPlayer.gameObject.SetActive(false);

                ButtonSearchFriend.gameObject.SetActive(true);
                ButtonSearchIgnore.gameObject.SetActive(false);
                ButtonAddSlot.gameObject.SetActive(false);
                SpriteQuestionMark.gameObject.SetActive(true);

                LabelName.text = TranslationManager.GetTranslation("relations_addNewFriend");

                ButtonVisitFriend.isEnabled = false;
                break;

            case RelationsElementMode.AddIgnore:
                DisplayPlayer.gameObject.SetActive(false);

                ButtonSearchFriend.gameObject.SetActive(false);
                ButtonSearchIgnore.gameObject.SetActive(true);
                ButtonAddSlot.gameObject.SetActive(false);
                SpriteQuestionMark.gameObject.SetActive(true);

                LabelName.text = TranslationManager.GetTranslation("relations_addNewIgnore");

                ButtonVisitFriend.isEnabled = false;
                break;

            // Ignore rows show the cancel-ignore button and the ignore sprite, and hide the level
            // and the heart.
            case RelationsElementMode.Ignore:
                DisplayPlayer.gameObject.SetActive(true);

                ButtonShowPlayerInfo.gameObject.SetActive(false);
                ButtonCancelRequest.gameObject.SetActive(false);
                ButtonCancelIgnore.gameObject.SetActive(true);
                ButtonSearchFriend.gameObject.SetActive(false);
                ButtonSearchIgnore.gameObject.SetActive(false);
                ButtonAddSlot.gameObject.SetActive(false);

                DisplayRequest.gameObject.SetActive(false);
                SpriteIgnore.gameObject.SetActive(true);
                SpriteRequest.gameObject.SetActive(false);
                SpriteQuestionMark.gameObject.SetActive(false);

                LabelName.text = player.Name;
                LabelLevel.gameObject.SetActive(false);
                SpriteHeart.gameObject.SetActive(false);

                ButtonVisitFriend.isEnabled = false;
                break;

            // Received invites show DisplayRequest and the player's level, with no extra buttons.
            case RelationsElementMode.Invite:
                DisplayPlayer.gameObject.SetActive(true);

                ButtonShowPlayerInfo.gameObject.SetActive(false);
                ButtonCancelRequest.gameObject.SetActive(false);
                ButtonCancelIgnore.gameObject.SetActive(false);
                ButtonSearchFriend.gameObject.SetActive(false);
                ButtonSearchIgnore.gameObject.SetActive(false);
                ButtonAddSlot.gameObject.SetActive(false);

                DisplayRequest.gameObject.SetActive(true);
                SpriteIgnore.gameObject.SetActive(false);
                SpriteRequest.gameObject.SetActive(false);
                SpriteQuestionMark.gameObject.SetActive(false);

                LabelName.text = player.Name;
                LabelLevel.gameObject.SetActive(true);
                LabelLevel.text = player.Level.ToString();
                SpriteHeart.gameObject.SetActive(false);

                ButtonVisitFriend.isEnabled = false;
                break;

            // Sent invites show the cancel-request button and the request sprite.
            case RelationsElementMode.OwnInvite:
                DisplayPlayer.gameObject.SetActive(true);

                ButtonShowPlayerInfo.gameObject.SetActive(false);
                ButtonCancelRequest.gameObject.SetActive(true);
                ButtonCancelIgnore.gameObject.SetActive(false);
                ButtonSearchFriend.gameObject.SetActive(false);
                ButtonSearchIgnore.gameObject.SetActive(false);
                ButtonAddSlot.gameObject.SetActive(false);

                DisplayRequest.gameObject.SetActive(false);
                SpriteIgnore.gameObject.SetActive(false);
                SpriteRequest.gameObject.SetActive(true);
                SpriteQuestionMark.gameObject.SetActive(false);

                LabelName.text = player.Name;
                LabelLevel.gameObject.SetActive(false);
                SpriteHeart.gameObject.SetActive(false);

                ButtonVisitFriend.isEnabled = false;
                break;

            case RelationsElementMode.AddSlot:

                DisplayPlayer.gameObject.SetActive(false);

                ButtonSearchFriend.gameObject.SetActive(false);
                ButtonSearchIgnore.gameObject.SetActive(false);
                ButtonAddSlot.gameObject.SetActive(true);
                SpriteQuestionMark.gameObject.SetActive(false);

                LabelName.text = TranslationManager.GetTranslation("relations_addSlot");
                // The price comes from RelationsManager.SlotPrice each time a row is built.
                LabelAddSlotPrice.text = RelationsManager.SlotPrice.ToString();

                ButtonVisitFriend.isEnabled = false;
                break;
        }
    }
	
	public void OnClickSearchFriend()
	{
		RelationsManager.ClickSearchPlayer(SearchManager.SearchMode.Friends);
	}
	
	public void OnClickSearchIgnore()
	{
		RelationsManager.ClickSearchPlayer(SearchManager.SearchMode.Ignores);
	}
	
	public void OnClickMessage()
	{
		// Starts a message to this row's player by name.
		MessageManager.Initialize(data.Name);
	}

    public void OnClickShowInfo()
    {
        RelationsManager.InitializeFriendInfoWindowRequest(data);
    }
	
    public void OnClickAcceptFriendship()
    {
        // Accepting and declining send only the player's ID.
        RelationsManager.AcceptFriendRequest(data.ID);
    }

    public void OnClickDeclineFriendship()
    {
        RelationsManager.DeclineFriendRequest(data.ID);
    }
    
	public void OnClickCancelIgnore()
	{
		RelationsManager.UnblockPlayerRequest(data.ID);
	}
	
	public void OnClickCancelFriendshipRequest()
    {
        // This handler passes the whole player record to a popup, while OnClickCancelFriendRequest
        // below sends the ID straight away.
        RelationsManager.ShowCancelFriendshipPopup(data);
    }
	
	public void OnClickCancelFriendRequest()
    {
        RelationsManager.CancelFriendRequestRequest(data.ID);
    }	
    
    public void OnClickAddSlot()
    {
		RelationsManager.AddFriendSlotRequest();
    }

	
	/// <summary>
	/// Visit the friend
	/// </summary>
	public void OnClickVisitFriend()
	{
		// Sends a visit request by ID; only Friend rows have this button enabled.
		GameManager.VisitFriendFarmRequest(data.ID);
	}
	
	/// <summary>
	/// Values start at 0 in declaration order; they are not the tab numbers used by
	/// GUIRelations.OpenTab.
	/// </summary>
	public enum RelationsElementMode
    {
        Friend = 0,
        Ignore,
        AddFriend,
        AddIgnore,
        Invite,
        OwnInvite,
        AddSlot
    }
}
