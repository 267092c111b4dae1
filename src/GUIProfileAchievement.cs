/*
 * Shows a paged list of achievements in the profile, filtered by two toggles. Opening the view,
 * changing the page or changing a filter destroys the current element instances and reruns the
 * InitializeAchievements coroutine. That coroutine picks the list for the filter state, sets up
 * the page input, waits a frame and creates elements only for the current page. Coroutines are
 * started only while the object is active in the hierarchy, because Unity cannot run them on an
 * inactive object. Close destroys the elements so that the next Open does not add duplicates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIProfileAchievement : GUIBase {
	private enum AchievementToggleState {
		All,
		Next,
		Finished
	}
	
	#region Inspector

	[SerializeField]
	private GUIProfileAchievementElement achievementElementPrefab;
	[SerializeField]
	private UITable table;
	/// <summary>
	/// Page size; it sets both how many elements one page creates and how many pages there are.
	/// </summary>
	[SerializeField]
	private int elementsPerPage;
	[SerializeField]
	private UIToggle toggleDisplayNextAchievements;
	[SerializeField]
	private UIToggle toggleDisplayFinishedAchievements;
	[SerializeField]
	private UILabel labelWarning;
	[SerializeField]
	private UINumberInput inputPage;
	
	#endregion

	private List<GUIProfileAchievementElement> achievementElements = new List<GUIProfileAchievementElement>();

	private AchievementToggleState achievementToggleState;
	/// <summary>
	/// One-based page number; a filter change resets it to 1.
	/// </summary>
	private int actualPage = 1;
	private int maxPages;
	
	/// <summary>
	/// The list is built only if the object is active in the hierarchy after base.Open.
	/// </summary>
	public override void Open() {
		base.Open();
		if (this.gameObject.activeInHierarchy) {
			StartCoroutine(InitializeAchievements());
		}
	}
	
	public override void Close() {
		// Remove all instantiated menus
		this.achievementElements.ForEach(obj => {
			Destroy(obj.gameObject);
		});
		this.achievementElements.Clear();
		
		base.Close();
	}

	#region UICallbacks

	public void OnChangePage() {
		if (this.gameObject.activeInHierarchy) {
			// The page input was set up with maxPages as its upper bound.
			this.actualPage = inputPage.ActualValue;

			// Remove all instantiated menus
			this.achievementElements.ForEach(obj => {
				Destroy(obj.gameObject);
			});
			this.achievementElements.Clear();

			StartCoroutine(InitializeAchievements());
		}
	}

	/// <summary>
	/// The two toggles act as mutually exclusive filters: turning one on turns the other off.
	/// Turning one off falls back to All only when both are off. If switching the other toggle off
	/// fires this callback again, the first toggle is still on, so the list does not fall back to
	/// All.
	/// </summary>
	public void OnClickToggleDisplay() {
		if (UIToggle.current.value) {
			if (UIToggle.current == this.toggleDisplayFinishedAchievements) {
				this.toggleDisplayNextAchievements.value = false;
				ToggleDisplay(AchievementToggleState.Finished);
			} else if (UIToggle.current == this.toggleDisplayNextAchievements) {
				this.toggleDisplayFinishedAchievements.value = false;
				ToggleDisplay(AchievementToggleState.Next);
			}
		} else {
			if (this.achievementToggleState != AchievementToggleState.All && !this.toggleDisplayFinishedAchievements.value && !this.toggleDisplayNextAchievements.value) {
				ToggleDisplay (AchievementToggleState.All);
			}
		}
	}

	#endregion

	void ToggleDisplay(AchievementToggleState state) {
		if (this.gameObject.activeInHierarchy) {
			this.achievementToggleState = state;
			// The new list may have fewer pages than the old one, so the view starts over at page
			// 1.
			this.actualPage = 1;

			// Remove all instantiated achieveements
			this.achievementElements.ForEach(obj => {
				Destroy(obj.gameObject);
			});
			this.achievementElements.Clear();

			// Initialize achievements again
			StartCoroutine(InitializeAchievements());
		}
	}
	
	/// <summary>
	/// With 23 achievements and 10 per page, maxPages is CeilToInt(2.3) = 3.
	/// </summary>
	private IEnumerator InitializeAchievements() {
		// Get achievements list to display
		List<AchievementManager.Achievement> achievements;
		switch(this.achievementToggleState) {
		case AchievementToggleState.All:
			achievements = AchievementManager.Achievements;
			break;
		case AchievementToggleState.Next:
			achievements = AchievementManager.GetOnlyNextAchievements();
			break;
		case AchievementToggleState.Finished:
			achievements = AchievementManager.GetOnlyFinishedAchievements();
			break;
		default:
			achievements = AchievementManager.Achievements;
			break;
		}

		// Warn player if list is empty
		this.labelWarning.gameObject.SetActive(achievements == null || achievements.Count == 0);

		// Set max pages and create page input
		this.maxPages = Mathf.CeilToInt ((float)achievements.Count / (float)this.elementsPerPage);
		this.inputPage.Initialize(new EventDelegate(this, "OnChangePage"), this.actualPage, this.maxPages);
		
		// Destroy takes effect at the end of the frame, so waiting one frame removes the old
		// elements before new ones are added and the table is repositioned.
		yield return null;

		// Iterate through categories and get all achievements to display
		for (int i = (this.actualPage - 1) * this.elementsPerPage; i < (this.actualPage * this.elementsPerPage); i++) {
			// For page 3 with 10 per page, i runs from 20 to 29. With 23 achievements, only
			// indices 20 to 22 create elements.
			if (i < achievements.Count) {
				GUIProfileAchievementElement achievementElement = Instantiate(this.achievementElementPrefab) as GUIProfileAchievementElement;
				achievementElement.transform.parent = this.table.transform;
				achievementElement.transform.localScale = Vector3.one;
				achievementElement.Initialize(achievements[i]);
				
				this.achievementElements.Add(achievementElement);
			}
		}
		
		// Reposition
		this.table.repositionNow = true;
	}
}
