using UnityEngine;

/// <summary>
/// GUI class for the confirmation to abort a running production.
/// </summary>
public class GUICancelProduction : GUIBase
{
    /// <summary>
    /// The sprite displaying the item in production.
    /// </summary>
    [SerializeField]
    private UISprite spriteIcon;

    /// <summary>
    /// The production to abort.
    /// </summary>
    private ProductionManager.Production production;

    /// <summary>
    /// Initializes the GUI.
    /// </summary>
    /// <param name="production">The production to abort.</param>
    public void Initialize(ProductionManager.Production production)
    {
        this.Open();

        this.production = production;
        this.spriteIcon.spriteName = "Icon_" + production.ItemID;
    }

    /// <summary>
    /// Handles the abort button; ProductionManager refuses a production that is nearly done.
    /// </summary>
    public void OnClickAbort()
    {
        ProductionManager.AbortProductionRequest(this.production);

        this.Close();
    }
}
