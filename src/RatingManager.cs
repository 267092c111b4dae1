using UnityEngine;


//------------------------------------------------------------
//
// The Rating Manager consolidates all necessary methods for 
// app rating and cash shop promotion
//
// -> This class will be called in ProductionManager
//
//------------------------------------------------------------

public class RatingManager : MonoBehaviour
{
	/// <summary>
	/// Stored as an int PlayerPref, 1 for true and 0 for anything else. It defaults to 1, so a
	/// fresh install shows the rating prompt.
	/// </summary>
	public static bool ShowRatingWindow //This PlayerPref tells the game if the Rating window will be triggered by the next levelup
	{
		get {return PlayerPrefs.GetInt("ShowRatingWindow", 1) ==  1;}
		set {PlayerPrefs.SetInt("ShowRatingWindow",(value == true) ? 1:0);}
	}
	
	/// <summary>
	/// Does nothing below level 10. From level 10 on, a level-up opens the rating window on even
	/// levels while the flag is set. Every other level-up, and all level-ups once the flag is
	/// cleared, promote the diamond shop instead. For example, level 12 rates and level 13
	/// promotes.
	/// </summary>
	public static void Initialize() 
	{
		if (GameManager.Player.Level >= 10)
		{
			//Only every second levelup a rating prompt will be triggered
			if (RatingManager.ShowRatingWindow && GameManager.Player.Level % 2 == 0)
				GameManager.GetGUIElement(typeof(GUIRating)).Open();
			else
				GameManager.GetGUIElement(typeof(GUIBuyDiamondsInfo)).Open();
		}
	}
	
}
