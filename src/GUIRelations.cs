/*
 * Relations window that lists friends, ignored players, received invites and sent invites as rows
 * in the GUIBottom table. Initialize updates the invite counter and the finish-all-visits cost,
 * then opens the tab chosen by OpenTab. Each Show method clears the previous rows, highlights its
 * overlay, spawns rows from a RelationsManager list and sets the GUIBottom header.
 * relationsElements holds the spawned rows so DestroyElements can remove them on a tab switch or
 * on Close.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class GUIRelations : GUIBase
{
	//the GUI Element as Prefab
	public GUIRelationsElement RelationsElementPrefab;
	
	/// <summary>
	/// Indexed by tab: 0 friends, 1 ignores, 2 inbox, 3 outbox, so at least four entries are
	/// needed.
	/// </summary>
	public List<UISprite> TabActiveOverlays;
	
	[SerializeField] private UILabel labelOpenFriendInvites;
	[SerializeField] private UILabel labelFinishAllVisitsCost;
	
	private List<GUIRelationsElement> relationsElements = new List<GUIRelationsElement>();
		
	/// <summary>
	/// Tab requested for the next Initialize: 1 inbox, 2 outbox, 3 ignores, and any other value
	/// shows friends.
	/// </summary>
	public int OpenTab
	{ get; set; }

	public void Initialize()
	{
		labelOpenFriendInvites.text = RelationsManager.OpenFriendInvites.ToString();
		// The counter is hidden when there are no open invites.
		labelOpenFriendInvites.gameObject.SetActive(RelationsManager.OpenFriendInvites > 0);
		
		labelFinishAllVisitsCost.text = RelationsManager.FinishAllVisitsCost.ToString();
		
		switch(OpenTab)// if the player wants to went somewhere at a specific tab
		{
			case 1:
				ShowPlayersInvite();
				break;
			case 2:
				ShowPlayersOwnInvite();
				break;
			case 3:
				ShowIgnores();
				break;
			default:
				ShowFriends();
				break;
		}	
		// Reset so the next Initialize falls back to the friends tab unless a caller sets OpenTab
		// again.
		OpenTab = 0;
	}
	
	public void ShowFriends()
	{
		((GUIBottom)GameManager.GetGUIElement(typeof(GUIBottom))).ChangeScrollView(1);
		
        // Old rows are removed before new ones are added so tabs never mix.
        DestroyElements();
		DeactivateAllTabOverlays();
		TabActiveOverlays[0].gameObject.SetActive(true);
		
        //instantiate Friend Elements
       	InstantiateElements(GUIRelationsElement.RelationsElementMode.Friend, RelationsManager.PlayersFriend);
		// One AddFriend placeholder fills each free slot; with 5 slots and 3 friends this gives 2
		// placeholders, then one AddSlot row. If friends fill or exceed the slots, the loop adds
		// none.
		for(int i = 0; i < (RelationsManager.Slots - RelationsManager.PlayersFriend.Count); i++)
		{
			InstantiateElements(GUIRelationsElement.RelationsElementMode.AddFriend);
		}		
		InstantiateElements(GUIRelationsElement.RelationsElementMode.AddSlot);
		
		((GUIBottom)GameManager.GetGUIElement(typeof(GUIBottom))).ChangeHeader(TranslationManager.GetTranslation("relations_head"));
	}
	
	public void ShowIgnores()
	{
		GUIBottom guibottom = ((GUIBottom)GameManager.GetGUIElement(typeof(GUIBottom)));
		guibottom.ChangeScrollView(0);
		
        DestroyElements();
		DeactivateAllTabOverlays();
		TabActiveOverlays[1].gameObject.SetActive(true);
		
		// Blocked players come first, followed by a single AddIgnore row.
		InstantiateElements(GUIRelationsElement.RelationsElementMode.Ignore, RelationsManager.PlayersBlock);
        InstantiateElements(GUIRelationsElement.RelationsElementMode.AddIgnore);
		
		guibottom.ChangeHeader(TranslationManager.GetTranslation("relations_headIgnores"));
	}
	
	public void ShowPlayersInvite()
	{
		GUIBottom guibottom = ((GUIBottom)GameManager.GetGUIElement(typeof(GUIBottom)));
		guibottom.ChangeScrollView(0);
		
        DestroyElements();
		DeactivateAllTabOverlays();
		TabActiveOverlays[2].gameObject.SetActive(true);
		
        //instantiate Invite Elements
		InstantiateElements(GUIRelationsElement.RelationsElementMode.Invite, RelationsManager.PlayersInvite);
		
		guibottom.ChangeHeader(TranslationManager.GetTranslation("relations_headInbox"));
		
		// The warning is set only for an empty inbox.
		if(RelationsManager.PlayersInvite.Count <= 0)
		{
			guibottom.ChangeWarning(TranslationManager.GetTranslation("relations_noInbox"));
		}
	}
	
	public void ShowPlayersOwnInvite()
	{
		GUIBottom guibottom = ((GUIBottom)GameManager.GetGUIElement(typeof(GUIBottom)));
		guibottom.ChangeScrollView(0);
		
        DestroyElements();
		DeactivateAllTabOverlays();
		TabActiveOverlays[3].gameObject.SetActive(true);
		
        //instantiate OwnInvite Elements
		InstantiateElements(GUIRelationsElement.RelationsElementMode.OwnInvite, RelationsManager.PlayersOwnInvite);
		
		guibottom.ChangeHeader(TranslationManager.GetTranslation("relations_headOutbox"));
		
		// The warning is set only when no sent invites remain.
		if(RelationsManager.PlayersOwnInvite.Count <= 0)
		{
			guibottom.ChangeWarning(TranslationManager.GetTranslation("relations_noOutbox"));
		}
	}
	
	public override void Close()
	{
        // Rows are destroyed before the base close so nothing is left in the shared table.
        DestroyElements();
        base.Close();
	}
	
	public void OnClickFinishAllVisits()
	{
		GameManager.GetGUIElement(typeof(GUIFinishAllVisits)).Open();
	}
	
	/// <summary>
    /// Tries to spawn an Element for each provided data
    /// </summary>
    /// <param name="mode">The mode this Element must use</param>
    /// <param name="players">Data</param>
	private void InstantiateElements(GUIRelationsElement.RelationsElementMode mode, List<RelationsManager.RelatedPlayer> players)
    {
		// A null or empty list spawns nothing, but the scroll view is still reset below.
		if(players != null && players.Count > 0)
		{
	        foreach (RelationsManager.RelatedPlayer player in players)
	        {
				// Calls the single-player overload; the scroll view is reset once, after all rows
				// are added.
				InstantiateElements(mode, player);
	        }
		}
		((GUIBottom)GameManager.GetGUIElement(typeof(GUIBottom))).ResetScrollView();
    }
	
	/// <summary>
    /// Tries to spawn an Element with provided data
    /// </summary>
    /// <param name="mode">The mode this Element must use</param>
    /// <param name="player">Data</param>
	private void InstantiateElements(GUIRelationsElement.RelationsElementMode mode, RelationsManager.RelatedPlayer player = null)
	{
		// Each row is a fresh prefab instance, added to the GUIBottom table before Initialize sets
		// its mode.
		GUIRelationsElement relationsElement = ((GameObject)Instantiate(RelationsElementPrefab.gameObject)).GetComponent<GUIRelationsElement>();
		((GUIBottom)GameManager.GetGUIElement(typeof(GUIBottom))).AddElementsToTable(relationsElement.gameObject, false);
		relationsElement.Initialize(mode, player);
		
		relationsElements.Add(relationsElement);
	}
	
	 /// <summary>
    /// Destroy all spawned Elements
    /// </summary>
    private void DestroyElements()
    {
        // Unity's Destroy takes effect at the end of the frame; the list is cleared at once so the
        // next Show starts empty.
        relationsElements.ForEach(relationsElement => Destroy(relationsElement.gameObject));
        relationsElements.Clear();
    }
	
	 /// <summary>
    /// Deactivate all tab overlays
    /// </summary>
    private void DeactivateAllTabOverlays()
    {
		// Turns every overlay off before the caller turns one back on.
		foreach(UISprite overlay in TabActiveOverlays)
		{
			overlay.gameObject.SetActive(false);
		}
    }
}
