using UnityEngine;

/// <summary>
/// GUI class for the confirmation to end a friendship, optionally blocking the former friend's
/// friend requests and messages.
/// </summary>
public class GUICancelFriendship : GUIBase
{
    /// <summary>
    /// The label displaying the description with the friend's name.
    /// </summary>
    [SerializeField]
    private UILabel labelDescription;

    /// <summary>
    /// The toggle to block the friend's friend requests.
    /// </summary>
    [SerializeField]
    private UIToggle toggleBlockRequests;

    /// <summary>
    /// The toggle to block the friend's messages.
    /// </summary>
    [SerializeField]
    private UIToggle toggleBlockMessages;

    /// <summary>
    /// The friend whose friendship ends.
    /// </summary>
    private RelationsManager.RelatedPlayer player;

    /// <summary>
    /// Initializes the GUI; both toggles start off.
    /// </summary>
    /// <param name="player">The friend.</param>
    public void Initialize(RelationsManager.RelatedPlayer player)
    {
        this.Open();

        this.player = player;
        this.labelDescription.text = TranslationManager.GetTranslation("relations_popup_cancelFriendship").Replace("%%VARIABLE%%", player.Name);
        this.toggleBlockRequests.value = false;
        this.toggleBlockMessages.value = false;
    }

    /// <summary>
    /// Handles the confirmation button.
    /// </summary>
    public void OnClickCancelFriendship()
    {
        RelationsManager.CancelFriendshipRequest(this.player.ID, this.toggleBlockRequests.value, this.toggleBlockMessages.value);

        this.Close();
    }
}
