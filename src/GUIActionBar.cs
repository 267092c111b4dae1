using UnityEngine;

/// <summary>
/// The bar of the player's own farm: the buttons to the shop, the friends, the messages and the
/// build mode, with the counts of unread messages and open friend invites.
/// </summary>
public class GUIActionBar : GUIBase
{
    /// <summary>
    /// The label displaying the amount of unread messages.
    /// </summary>
    [SerializeField]
    private UILabel labelUnreadMessages;

    /// <summary>
    /// The label displaying the amount of open friend invites.
    /// </summary>
    [SerializeField]
    private UILabel labelOpenFriendInvites;

    /// <summary>
    /// Updates the counts; a count of zero is hidden.
    /// </summary>
    public void UpdateUserStatus()
    {
        this.labelUnreadMessages.text = MessageManager.UnreadMessages.ToString();
        this.labelUnreadMessages.gameObject.SetActive(MessageManager.UnreadMessages > 0);

        this.labelOpenFriendInvites.text = RelationsManager.OpenFriendInvites.ToString();
        this.labelOpenFriendInvites.gameObject.SetActive(RelationsManager.OpenFriendInvites > 0);
    }

    /// <summary>
    /// Handles the shop button.
    /// </summary>
    public void OnClickShop()
    {
        ShopManager.Initialize();
    }

    /// <summary>
    /// Handles the friends button.
    /// </summary>
    public void OnClickRelations()
    {
        RelationsManager.Initialize();
    }

    /// <summary>
    /// Handles the messages button: opens the inbox.
    /// </summary>
    public void OnClickMessages()
    {
        MessageManager.Initialize(MessageManager.Tab.MessageInbox, 0);
    }

    /// <summary>
    /// Handles the build button.
    /// </summary>
    public void OnClickBuild()
    {
        GameManager.OpenBuildMenu();
    }
}
