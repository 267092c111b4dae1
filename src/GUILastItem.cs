/*
 * Window with an item icon and two buttons. One button runs a given building's action, and the
 * other sends a production request for a stored recipe. The two-argument Initialize turns the
 * premium button off, and the three-argument overload calls it first and then turns the button on.
 */
using UnityEngine;

public class GUILastItem : GUIBase
{
    [SerializeField]
    private UISprite spriteIcon;
    [SerializeField]
    private UILabel labelHead;
    [SerializeField]
    private UIButton buttonToField;
    [SerializeField]
    private UIButton buttonPremium;

    private Building fieldToJumpTo;
    /// <summary>
    /// Not cleared by the two-argument Initialize, so it can still hold a recipe from an earlier
    /// call.
    /// </summary>
    private ProductionManager.Recipe recipe;

    public void Initialize(ProductionManager.Item item, Building fieldToJumpTo)
    {
        Open();
        spriteIcon.spriteName = "Icon_" + item.ID;

        this.fieldToJumpTo = fieldToJumpTo;
        buttonToField.isEnabled = fieldToJumpTo != null;
        buttonPremium.isEnabled = false;
    }

    public void Initialize(ProductionManager.Item item, Building fieldToJumpTo, ProductionManager.Recipe recipe)
    {
        Initialize(item, fieldToJumpTo);

        this.recipe = recipe;
        buttonPremium.isEnabled = true;
    }

    public void OnClickToField()
    {
        if (fieldToJumpTo != null)
        {
            Close();
            GameManager.CloseOpenWindow();

            fieldToJumpTo.Action(false);
        }
    }

    public void OnClickPremium()
    {
        if (recipe != null)
        {
            // Production is requested for the building currently selected in GameManager, not for
            // fieldToJumpTo. A building must therefore be selected when this button is used.
            NetworkRequests.ProduceItem(GameManager.SelectedBuilding.Data.ID.Value, recipe.ID, false);
            Close();
        }
    }
}
