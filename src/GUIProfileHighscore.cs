/*
 * Shows one page of the highscore list, driven entirely by HighscoreManager's static state. Open
 * sets the three sort toggles, the searched-name label and the page input from the manager. It
 * then rebuilds one row per entry under the table and, two frames later, either centers on the
 * searched player or resets the scroll view. The toggle, page, search and jump handlers only pass
 * requests on to HighscoreManager. highscoreElements keeps the spawned rows so that
 * DestroyElements can remove them on every reopen and on Close.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GUIProfileHighscore : GUIBase 
{
	[SerializeField] private GUIHighscoreElement highscoreElementPrefab;
	
	[SerializeField] private UITable table;
	[SerializeField] private UIScrollView scrollView;
	[SerializeField] private UIScrollBar scrollBar;
	[SerializeField] private UILabel labelPlayerName;
	
	[SerializeField] private UIToggle togglePoints;
	[SerializeField] private UIToggle toggleTasks;
	[SerializeField] private UIToggle toggleCustomers;
	
	[SerializeField] private UINumberInput inputPage;
	
	private List<GUIHighscoreElement> highscoreElements = new List<GUIHighscoreElement>();
	
	
	public override void Open()
	{		
		base.Open();
		// Rows are built only if the object is active in the hierarchy once base.Open has run;
		// otherwise the previous rows stay untouched.
		if(gameObject.activeInHierarchy)
		{
			//toggles
			togglePoints.value = HighscoreManager.Sorting == HighscoreManager.HighscoreSorting.Score;
			toggleTasks.value = HighscoreManager.Sorting == HighscoreManager.HighscoreSorting.Tasks;
			toggleCustomers.value = HighscoreManager.Sorting == HighscoreManager.HighscoreSorting.Quests;
			
			//display Player
			labelPlayerName.text = (String.IsNullOrEmpty(HighscoreManager.PlayerNameSearched))? "..." : HighscoreManager.PlayerNameSearched;
			
			//number input component
			inputPage.Initialize(new EventDelegate(this, "OnChangePage"), HighscoreManager.CurrentPage+1, HighscoreManager.MaxPages, 1);
			
			// Clearing first keeps repeated Open calls from stacking duplicate rows.
			DestroyElements();
			// The flag alternates per row, starting with false for the first entry, so rows 1, 2,
			// 3 receive false, true, false.
			bool isOdd = false;
			foreach(HighscoreManager.HighscoreData data in HighscoreManager.Highscore)
			{
				GUIHighscoreElement highscoreElement = ((GameObject)Instantiate(highscoreElementPrefab.gameObject)).GetComponent<GUIHighscoreElement>();
				highscoreElement.transform.parent = table.transform;
				highscoreElement.transform.localScale = Vector3.one;
				
				highscoreElement.Initialize(data, isOdd);
				isOdd = !isOdd;
				highscoreElements.Add(highscoreElement);	
			}
			// Asks the table to lay out the newly parented rows.
			table.repositionNow = true;
			
			StartCoroutine(CenterOnSearchString());
		}
	}	
	
	/// <summary>
	/// Acts only when the toggle is switched on and the sorting actually changes, so the switch-off
	/// event of the previous toggle is ignored; a new sorting restarts at page 0.
	/// </summary>
	public void TogglePoints()
	{
		if(togglePoints.value && HighscoreManager.Sorting != HighscoreManager.HighscoreSorting.Score)
		{
			HighscoreManager.Initialize(HighscoreManager.HighscoreSorting.Score, 0);
		}
	}
	
	public void ToggleCustomers()
	{
		if(toggleCustomers.value && HighscoreManager.Sorting != HighscoreManager.HighscoreSorting.Quests)
		{
			HighscoreManager.Initialize(HighscoreManager.HighscoreSorting.Quests, 0);
		}
	}
	
	public void ToggleTasks()
	{
		if(toggleTasks.value && HighscoreManager.Sorting != HighscoreManager.HighscoreSorting.Tasks)
		{
			HighscoreManager.Initialize(HighscoreManager.HighscoreSorting.Tasks, 0);
		}
	}
	
	/// <summary>
	/// The input is 1-based while the manager's page is 0-based (Open passes CurrentPage+1), so
	/// input 3 requests page 2.
	/// </summary>
	public void OnChangePage()
	{
		HighscoreManager.Initialize(inputPage.ActualValue-1);
	}

	public void OnClickSearch()
	{
		HighscoreManager.SearchPlayer();
	}
	
	public void OnClickJump()
	{
		HighscoreManager.Initialize(GameManager.Player.Name);
	}
	
	public override void Close()
	{
		DestroyElements();
		
		base.Close();		
	}
	
	private void DestroyElements()
	{
		highscoreElements.ForEach(obj => Destroy(obj.gameObject));
		highscoreElements.Clear();	
	}
	
	private IEnumerator CenterOnSearchString()
	{
		// Two frames are skipped so the table's repositioning of the new rows can run before a row
		// is searched for and centered.
		yield return null;
		yield return null;
		// Matches on exact name equality and takes the first matching row on this page.
		GUIHighscoreElement element = highscoreElements.Find(obj => obj.PlayerName == HighscoreManager.PlayerNameSearched);
		
		if(!String.IsNullOrEmpty(HighscoreManager.PlayerNameSearched) && element != null)
		{
			UICenterOnChild coc = element.gameObject.AddComponent<UICenterOnChild>();
			coc.enabled = false;	
		}
		else
		{
			// With no searched name, or none on this page, the list scrolls back to its start.
			scrollView.ResetPosition();
		}
	}
}
