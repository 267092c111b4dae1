/*
 * Frame of the profile window, with three tabs: stats, achievements and highscore. The tab buttons
 * do not switch tabs directly; they call ProfileManager.Initialize with the tab value. The
 * ChangeTabTo methods then move the active overlay, and the OpenTab methods set the translated
 * header and open one panel while closing the other two. CloseAllTabs clears the header and closes
 * all three panels, and OnClickClose runs it before GameManager.CloseOpenWindow.
 */
using UnityEngine;

public class GUIProfileMenu : GUIBase
{	
	[SerializeField] private GameObject tabOverlayStats;
	[SerializeField] private GameObject tabOverlayAchievements;
	[SerializeField] private GameObject tabOverlayHighscore;
	
	[SerializeField] private GUIBase tabStats;
	[SerializeField] private GUIBase tabAchievements;
	[SerializeField] private GUIBase tabHighscore;
	
	[SerializeField] private UILabel labelHeader;
	
	
	public void OnClickClose()
	{			
		CloseAllTabs();
		
		GameManager.CloseOpenWindow();
	}
	
	/// <summary>
	/// Tab switches go through ProfileManager rather than calling OpenTabHighscore here.
	/// </summary>
	public void OnClickHighscore()
	{
		ProfileManager.Initialize(ProfileManager.ProfileTab.Highscore);
	}
	
	public void OnClickAchievements()
	{
		ProfileManager.Initialize(ProfileManager.ProfileTab.Achievement);
	}
	
	public void OnClickStats()
	{
		ProfileManager.Initialize(ProfileManager.ProfileTab.Stats);
	}
	
	/// <summary>
	/// Exactly one of the three overlays is left active.
	/// </summary>
	public void ChangeTabToHighscore()
	{
		tabOverlayStats.SetActive(false);
		tabOverlayAchievements.SetActive(false);
		tabOverlayHighscore.SetActive(true);
	}
	
	public void ChangeTabToAchievements()
	{
		tabOverlayStats.SetActive(false);
		tabOverlayAchievements.SetActive(true);
		tabOverlayHighscore.SetActive(false);
	}
	
	public void ChangeTabToStats()
	{
		tabOverlayStats.SetActive(true);
		tabOverlayAchievements.SetActive(false);
		tabOverlayHighscore.SetActive(false);
	}
	
	public void OpenTabStats()
	{
		labelHeader.text = TranslationManager.GetTranslation("profile_statsHead");
		tabAchievements.Close();
		tabHighscore.Close();
		
		tabStats.Open();
	}
	
	public void OpenTabAchievements()
	{
		labelHeader.text = TranslationManager.GetTranslation("profile_achievementsHead");
		tabAchievements.Open();
		tabHighscore.Close();
		
		tabStats.Close();
	}
	
	public void OpenTabHighscore()
	{		
		labelHeader.text = TranslationManager.GetTranslation("profile_highscoreHead");
		tabAchievements.Close();
		tabHighscore.Open();
		
		tabStats.Close();
	}
	
	public void CloseAllTabs()
	{
		// An empty header marks that no tab is open.
		labelHeader.text = string.Empty;
		tabAchievements.Close();
		tabHighscore.Close();
		tabStats.Close();
	}
}
