/*
 * Records the requested profile tab, closes every tab of the profile menu, then initializes the
 * matching manager and shows only that tab.
 */
using UnityEngine;

//----------------------------------------------
//
// The Profile Manager consolidates all information connected to the profile tab
// This includes: Stats, Highscore, Achievements
//
//----------------------------------------------

public class ProfileManager : MonoBehaviour 
{
	public enum ProfileTab {Stats, Highscore, Achievement}
	public static ProfileTab ActualTab {get; private set;}
	
	public static void Initialize (ProfileTab tab) 
	{
		// Stored before any GUI call and kept after the switch, so the last requested tab stays
		// readable through the read-only ActualTab property.
		ActualTab = tab;
		
		((GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu))).CloseAllTabs();
		
		// A cast enum value outside the three named tabs matches no case, so every tab stays
		// closed.
		switch (ActualTab)
		{
			case ProfileTab.Stats:
				StatsManager.Initialize();
				((GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu))).ChangeTabToStats();
				break;
			case ProfileTab.Highscore:
				HighscoreManager.Initialize();
				((GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu))).ChangeTabToHighscore();
				break;
			case ProfileTab.Achievement:
				AchievementManager.Initialize();
				((GUIProfileMenu)GameManager.GetGUIElement(typeof(GUIProfileMenu))).ChangeTabToAchievements();
				break;
		}
	}
	
}
