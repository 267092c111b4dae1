using UnityEngine;

/// <summary>
/// GUI class for quest deletion menu.
/// </summary>
public class GUIDeleteQuest : GUIBase
{
    /// <summary>
    /// The sprite displaying the item to delete.
    /// </summary>
    [SerializeField]
    private UISprite spriteIcon;

    /// <summary>
    /// The quest currently selected to delete.
    /// </summary>
    private TradingManager.Customer quest
    {
        get;
        set;
    }

    /// <summary>
    /// Initializes the GUI.
    /// </summary>
    /// <param name="quest">The quest to delete.</param>
    public void Initialize(TradingManager.Customer quest)
    {
        // Opened before the fields are set, so the icon is filled while the menu is active.
        this.Open();

        this.quest = quest;
        // Only the first required item of the quest is shown, as in the customer slot.
        this.spriteIcon.spriteName = "Icon_" + quest.Items[0].ID;
    }

    /// <summary>
    /// Handles the deletion button of the GUI.
    /// </summary>
    public void OnClickDelete()
    {
        // request deletion
        TradingManager.DeleteQuestRequest(this.quest);

        // clean window
        this.Close();
    }
}
