/*
 * Popup for a full silo or shelter that picks its texts by storage type and can jump to that
 * storage building's upgrade menu.
 */
using UnityEngine;

public class GUIFullStorage : GUIBase
{
	[SerializeField] private UILabel labelDescription;
	[SerializeField] private UIButton buttonJump;
	[SerializeField] private UILabel labelButtonJump;
	
	private bool isSilo;
	
	public void Initialize(bool isSilo)
	{
		Open();
		this.isSilo = isSilo;
		string key = isSilo ? "Silo" : "Shelter";
		labelDescription.text = TranslationManager.GetTranslation("popup_full" + key + "_desc");
		// Jumping is disabled while ActualVisitedFriendID has a value, which is while a friend's
		// farm is being visited.
		buttonJump.isEnabled = !GameManager.ActualVisitedFriendID.HasValue;
		labelButtonJump.text = TranslationManager.GetTranslation("popup_full" + key + "_btn");
	}
	
	public void JumpToStorage()
	{
		Close();
		GameManager.CloseOpenWindow();
		
		// Runs the action of the first storage building whose IsSilo matches, then opens the
		// upgrade menu.
		BuildingManager.Buildings.Find(obj => obj is BuildingStorage && ((BuildingStorage)obj).IsSilo == isSilo).Action();	
		UpgradeManager.InitializeMenu();
	}
}
