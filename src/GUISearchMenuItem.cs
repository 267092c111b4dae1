/*
 * One row of search results. Initialize fills in the name, the striped background, a blocked or
 * invite marker in Friends mode, and the level label. OnClick passes the player to SearchManager.
 */
using UnityEngine;

public class GUISearchMenuItem : MonoBehaviour {

    public UILabel LabelName;
    public UISprite SpriteBackground;

    public UISprite SpriteBlocked;
    public UISprite SpriteFriendInvite;

    public UILabel LabelLevel;

    public Color NormalColor;
    public Color OddColor;

    private RelationsManager.RelatedPlayer data;

    /// <summary>
    /// SHOW PLAYER OF A SEARCH RESULT
    /// </summary>
    /// <param name="player"></param>
    /// <param name="isOdd"></param>
    public void Initialize(RelationsManager.RelatedPlayer player, bool isOdd) {

        data = player;

        LabelName.text = data.Name;

        //COLOR FOR ODD RESULTS
        SpriteBackground.color = isOdd ? OddColor : NormalColor;

        // Markers appear only in Friends mode: blocked players get the blocked sprite and all
        // others get the invite sprite.
        SpriteBlocked.gameObject.SetActive(SearchManager.ActualSearchMode == SearchManager.SearchMode.Friends && data.Blocked);
        SpriteFriendInvite.gameObject.SetActive(SearchManager.ActualSearchMode == SearchManager.SearchMode.Friends && !data.Blocked);

        // The label is hidden unless both Level and Points are above 0. Level 12 with Points 340
        // reads "12 (340)".
        if (data.Level <= 0 || data.Points <= 0) {
            LabelLevel.gameObject.SetActive(false);
        } else {
            LabelLevel.gameObject.SetActive(true);
            LabelLevel.text = data.Level + " (" + data.Points + ")";
        }
    }

    public void OnClick() {
        // In Friends mode, clicks on blocked players are ignored. In any other mode, every click
        // is forwarded.
        if (SearchManager.ActualSearchMode != SearchManager.SearchMode.Friends || !data.Blocked) {
            SearchManager.ClickPlayer(data);
        }
    }
}
