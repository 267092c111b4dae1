/*
 * Keeps the highscore list shown in the profile menu: its sorting, page, searched player name and
 * the last rows received. The Initialize overloads record the sorting and either a page or a
 * player name, then call NetworkRequests.GetHighscore. The server's answer comes back through
 * InitializeCallback, which stores the page counts and rows, makes sure the profile menu is open
 * and switches it to the highscore tab. Overloads that take no sorting reuse the one stored in
 * Sorting, which starts as Score, the enum's default.
 */
using System.Collections.Generic;
using UnityEngine;

public class HighscoreManager : MonoBehaviour
{
	public enum HighscoreSorting
	{
		Score = 0,
		Quests = 1,
		Tasks = 2
	}
	
	public static HighscoreManager.HighscoreSorting Sorting { get; private set;}
	
	public static List<HighscoreManager.HighscoreData> Highscore { get; private set;}
	
	public static int CurrentPage { get; private set;}
	
	public static int MaxPages { get; private set;}
	
	public static string PlayerNameSearched { get; private set;}
	
	public static void Initialize ()
	{
		// Reuses the stored sorting and asks for page 0; the overload it calls also clears any
		// player name search.
		HighscoreManager.Initialize (HighscoreManager.Sorting, 0);
	}
	
	public static void Initialize (int page)
	{
		PlayerNameSearched = string.Empty;
		HighscoreManager.Initialize (HighscoreManager.Sorting, page);
	}
	
	public static void Initialize (string playerName)
	{
		HighscoreManager.Initialize (HighscoreManager.Sorting, playerName);
	}
	
	public static void Initialize (HighscoreManager.HighscoreSorting sorting, int page)
	{
		PlayerNameSearched = string.Empty;
		Sorting = sorting;
		// The sorting is sent as its lowercase enum name, so HighscoreSorting.Quests becomes
		// "quests".
		NetworkRequests.GetHighscore (sorting.ToString().ToLower(), page);
	}
	
	/// <summary>
	/// PlayerNameSearched stays set until one of the page-based overloads resets it to an empty
	/// string.
	/// </summary>
	public static void Initialize (HighscoreManager.HighscoreSorting sorting, string playerName)
	{
		Sorting = sorting;
		PlayerNameSearched = playerName;
		NetworkRequests.GetHighscore (sorting.ToString().ToLower(), playerName);
	}
	
	/// <summary>
	/// OpenTabHighscore runs only after CurrentPage, MaxPages and Highscore have all been replaced
	/// with the server's values.
	/// </summary>
	public static void InitializeCallback (List<HighscoreManager.HighscoreData> highscoreData, int maxPages, int currentPage)
	{
		if (GameManager.ActualGameState != GameManager.GameState.Profile)
			GameManager.OpenProfileMenu ();
		
		CurrentPage = currentPage;
		
		MaxPages = maxPages;
		
		Highscore = highscoreData;
		((GUIProfileMenu)GameManager.GetGUIElement (typeof(GUIProfileMenu))).OpenTabHighscore ();
	}
	
	public class HighscoreData
	{
		public string Name;
		
		public int Rank;
		
		public int Level;
		
		public int Points;
		
		public int Quests;
		
		public int Tasks;
		
		public bool BlockedForPlayer;
	}

	
	/// <summary>
	/// Hands the player lookup to SearchManager in highscore mode; this method sends no request
	/// itself.
	/// </summary>
	public static void SearchPlayer ()
	{
		SearchManager.Initialize (SearchManager.SearchMode.Highscore);
	}
}
