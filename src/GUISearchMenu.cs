/*
 * Shows player search results. SearchPlayer checks the query and asks SearchManager, which answers
 * through ShowPlayers. Each result becomes an instantiated GUISearchMenuItem under the grid and is
 * tracked in searchMenuItems. DestroyElements removes all of them when a new result arrives, when
 * the query is too short, and on Close. Open shows the friend-suggestion button and its
 * description only in the Friends search mode.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// HANDLE ALL GUI-CHANGES AT SEARCHMENU
/// </summary>
public class GUISearchMenu : GUIBase {

	public GUISearchMenuItem SearchMenuItemPrefab;

    public UIInput InputField;
    public UIButton ButtonSearchSubmit;

	public UIGrid ScrollViewGrid;

    public UILabel LabelError;

    public UIButton ButtonSuggestFriends;
    public UILabel LabelSuggestFriendsDescription;

    /// <summary>
    /// THIS LIST IS TO CLEAR SEARCHRESULT ON CLOSING
    /// </summary>
    private List<GUISearchMenuItem> searchMenuItems = new List<GUISearchMenuItem>();

    private void Awake() {
        InputField.onValidate += Validate;
    }

    private char Validate(string text, int pos, char ch) {
        // Returning '\0' rejects the typed character, so only letters, digits and '_' can be
        // entered.
        return char.IsLetterOrDigit(ch) || ch == '_' ? ch : '\0';
    }

    /// <summary>
    /// CALLED FROM BUTTON
    /// </summary>
	public void SearchPlayer() {

        // A query shorter than 3 characters, such as "ab", sends no request. It clears the old
        // results and shows the minimum-length message instead.
        if (!string.IsNullOrEmpty(InputField.value) && InputField.value.Length >= 3) {
            SearchManager.SearchPlayersRequest(InputField.value);
        } else {
            DestroyElements();
            LabelError.gameObject.SetActive(true);
            LabelError.text = TranslationManager.GetTranslation("popup_search_minimumStringLength");
        }
	}
    /// <summary>
    /// CALLED FROM MANAGER
    /// </summary>
    /// <param name="players"></param>
    public void ShowPlayers(List<RelationsManager.RelatedPlayer> players) {

        DestroyElements();

        LabelSuggestFriendsDescription.gameObject.SetActive(false);

        if(players != null && players.Count > 0) {

            bool odd = false;
            
            // At most 50 rows are created; players past index 49 are not shown.
            for (int i = 0; i < players.Count && i < 50; i++) {
                GUISearchMenuItem item = ((GameObject)Instantiate(SearchMenuItemPrefab.gameObject)).GetComponent<GUISearchMenuItem>();
                item.transform.parent = ScrollViewGrid.transform;
                item.transform.localScale = Vector3.one;
                item.Initialize(players[i], odd);
                // Alternates the flag so that rows 0, 2, 4 use NormalColor and rows 1, 3, 5 use
                // OddColor.
                odd = !odd;
                searchMenuItems.Add(item);
            }

            LabelError.gameObject.SetActive(false);
            ScrollViewGrid.repositionNow = true;

        } else {
            // A null or empty list leaves the grid empty and shows the no-entries message.
            LabelError.gameObject.SetActive(true);
            LabelError.text = TranslationManager.GetTranslation("popup_search_noEntriesFound");
        }
	}

    public void OnClickFriendSuggestions() {
        SearchManager.GetRandomSearchSuggestionRequest();
    }

    public void OnClickClose() {
        SearchManager.ClickClose();
    }

    /// <summary>
    /// REMOVE ALL ELEMENTS OF THE LIST
    /// </summary>
	private void DestroyElements() {
		searchMenuItems.ForEach(searchMenuItem => Destroy(searchMenuItem.gameObject));
        searchMenuItems.Clear();
	}

	public override void Close() {

        // Rows are destroyed here so the next opening starts with an empty list.
        DestroyElements();

		base.Close();
	}

	public override void Open() {
        bool showFriendRelatedElements = SearchManager.ActualSearchMode == SearchManager.SearchMode.Friends;

        ButtonSuggestFriends.gameObject.SetActive(showFriendRelatedElements);
        LabelSuggestFriendsDescription.gameObject.SetActive(showFriendRelatedElements);
        LabelError.gameObject.SetActive(false);

		base.Open();
	}
}
