/*
 * Stats tab of the profile. Open fills the name input, the ID, the avatar sprite and eight
 * counters from StatsManager.ProfileStats, plus two privacy toggles from
 * StatsManager.PlayerSettings. Changes to the name, the avatar and the toggles are sent as
 * requests to StatsManager. Awake attaches a character filter to the name input.
 */
using UnityEngine;

public class GUIProfileStats : GUIBase
{	
	[SerializeField] private UIInput labelPlayerName;
	[SerializeField] private UISprite spritePlayerIcon;
	[SerializeField] private UILabel labelPlayerID;
	
	[SerializeField] private UILabel labelStatsStructure;
	[SerializeField] private UILabel labelStatsQuests;
	[SerializeField] private UILabel labelStatsTasks;
	[SerializeField] private UILabel labelStatsAchievements;
	[SerializeField] private UILabel labelStatsAnimals;
	[SerializeField] private UILabel labelStatsExtensions;
	[SerializeField] private UILabel labelStatsDecorations;
	[SerializeField] private UILabel labelStatsFriends;
	
	[SerializeField] private UIToggle toggleAllowFriendInvites;		
	[SerializeField] private UIToggle toggleAllowMessages;	

	
	/// <summary>
	/// Avatar being browsed. OnClickChangeAvatar seeds it from the player's current avatar, and the
	/// forward and back handlers step it.
	/// </summary>
	private int newAvatarIndex
	{ get; set; }
	
	
	void Awake ()
	{
		// Registered once in Awake, so the filter applies to every edit of the name field.
		labelPlayerName.onValidate += Validate;
	}

	
	public override void Open ()
	{
		base.Open();
		
		UpdateInfo();
	}

	
	char Validate (string text, int pos, char ch)
	{
		// Keeps letters, digits and underscore; returning '\0' rejects the character, so typing
		// "a-b" yields "ab".
		return char.IsLetterOrDigit(ch) || ch == '_' ? ch : '\0';
	}

	public void UpdateInfo()
	{
		labelPlayerName.value = GameManager.Player.Name;
		labelPlayerID.text = GameManager.Player.ID.ToString();
		// The sprite name is the prefix plus the avatar number, so avatar 3 gives "Kunde_3".
		spritePlayerIcon.spriteName = "Kunde_"+GameManager.Player.Avatar;
	
		labelStatsStructure.text = StatsManager.ProfileStats.StructureAmount.ToString();
		labelStatsQuests.text = StatsManager.ProfileStats.QuestAmount.ToString();
		labelStatsTasks.text = StatsManager.ProfileStats.TaskAmount.ToString();
		labelStatsAchievements.text = StatsManager.ProfileStats.AchievementAmount.ToString();
		labelStatsAnimals.text = StatsManager.ProfileStats.AnimalAmount.ToString();
		labelStatsExtensions.text = StatsManager.ProfileStats.ExtensionAmount.ToString();
		labelStatsDecorations.text = StatsManager.ProfileStats.DecorationAmount.ToString();
		labelStatsFriends.text = StatsManager.ProfileStats.FriendAmount.ToString();
	
		// The toggles show "allow" while the settings store "block", so the value is negated here
		// and negated again in the toggle handlers.
		toggleAllowFriendInvites.value = !StatsManager.PlayerSettings.BlockFriendRequests;
		toggleAllowMessages.value = !StatsManager.PlayerSettings.BlockMessages;
	
		EventDelegate.Add(toggleAllowFriendInvites.onChange, new EventDelegate(this, "ToggleAllowFriendInvite"));	
		EventDelegate.Add(toggleAllowMessages.onChange, new EventDelegate(this, "ToggleAllowMessages"));	
	}
	
	public void ToggleAllowFriendInvite()
	{
		StatsManager.ChangeBlockFriendRequestsRequest(!toggleAllowFriendInvites.value);
	}
	
	public void ToggleAllowMessages()
	{
		StatsManager.ChangeBlockMessagesRequest(!toggleAllowMessages.value);
	}

	public void OnClickChangeName()
	{		
		// Selecting the input puts the name field into edit mode.
		labelPlayerName.isSelected = true;
	}
	
	public void SubmitPlayerName()
	{		
		// Deselects the field before sending the current text as the new name.
		labelPlayerName.isSelected = false;
		
		StatsManager.ChangeUserNameRequest(labelPlayerName.value);
	}
	
	public void OnClickChangeAvatar()
	{
		// Must run before the arrows are used; otherwise stepping starts from the property's
		// default of 0.
		newAvatarIndex = GameManager.Player.Avatar;
	}
	
	public void OnClickChangeAvatarForward()
	{
		// Wraps through indices 0 to 8: forward from 8 goes to 0, back from 0 goes to 8. Each step
		// sends a request at once.
		newAvatarIndex = (newAvatarIndex < 8)? newAvatarIndex+1 : 0;
		StatsManager.ChangeUserAvatarRequest(newAvatarIndex);
	}
	
	public void OnClickChangeAvatarBack()
	{
		newAvatarIndex = (newAvatarIndex > 0)? newAvatarIndex-1 : 8;
		StatsManager.ChangeUserAvatarRequest(newAvatarIndex);
	}
	
	public void OnClickAudioSettings()
	{
		GameManager.GetGUIElement(typeof(GUIAudioSettings)).Open();		
	}
	
	public void OnClickChangePassword()
	{
		GameManager.GetGUIElement(typeof(GUIChangePassword)).Open();		
	}
	
	public void OnClickChangeAccount()
	{
		GameManager.GetGUIElement(typeof(GUIChangeAccount)).Open();		
	}
}
