using UnityEngine;

/// <summary>
/// GUI class for the menu to confirm the demolishment of a building or the selling of an animal.
/// </summary>
public class GUIDeleteBuilding : GUIBase
{
    /// <summary>
    /// The sprite displaying the item the user get depending on the deletion.
    /// </summary>
    [SerializeField]
    private UISprite spriteIcon;

    /// <summary>
    /// The label displaying the item type the user get depending on the deletion.
    /// </summary>
    [SerializeField]
    private UISprite spriteRefundAmountIcon;

    /// <summary>
    /// The label displaying the title.
    /// </summary>
    [SerializeField]
    private UILabel labelHead;

    /// <summary>
    /// The label displaying the description.
    /// </summary>
    [SerializeField]
    private UILabel labelDescription;

    /// <summary>
    /// The label displaying the button description.
    /// </summary>
    [SerializeField]
    private UILabel labelButton;

    /// <summary>
    /// The label displaying the refund amount.
    /// </summary>
    [SerializeField]
    private UILabel labelRefundAmount;

    /// <summary>
    /// The type of deletion currently performed.
    /// </summary>
    private DeleteType type;

    /// <summary>
    /// The current types being displayed in this menu.
    /// </summary>
    public enum DeleteType
    {
        /// <summary>
        /// Demolishment of building.
        /// </summary>
        Building,
        /// <summary>
        /// Selling of animal.
        /// </summary>
        Animal
    }

    /// <summary>
    /// Initialize the gui menu.
    /// </summary>
    /// <param name="refundMoney">The amount of money to return.</param>
    /// <param name="refundDiamonds">The amount of diamonds to return.</param>
    /// <param name="deleteType">The type of 'delete' action.</param>
    public void Initialize(int refundMoney, int refundDiamonds, DeleteType deleteType)
    {
        // The menu depends on GameManager.SelectedBuilding; without one it neither opens nor
        // changes type.
        if (GameManager.SelectedBuilding != null)
        {
            // save fields
            this.type = deleteType;

            this.Open();

            // apply building image and title
            if (this.type == DeleteType.Building)
            {
                this.spriteIcon.spriteName = "Icon_b_" + GameManager.SelectedBuilding.Data.Type;
                this.labelHead.text = TranslationManager.GetTranslation("popup_demolish_head");
                this.labelDescription.text = TranslationManager.GetTranslation("popup_demolish_desc").Replace("%%VARIABLE%%", TranslationManager.GetTranslation(GameManager.SelectedBuilding.Data.Name));
                this.labelButton.text = TranslationManager.GetTranslation("popup_demolish_btn");
            }
            else
            {
                // The animal icon uses the first animal whose BuildingID matches the selected
                // building's ID.
                this.spriteIcon.spriteName = "Icon_a_" + ProductionManager.Animals.Find(obj => obj.BuildingID == GameManager.SelectedBuilding.Data.ID.Value).ID;
                this.labelHead.text = TranslationManager.GetTranslation("popup_sellAnimal_head");
                this.labelDescription.text = TranslationManager.GetTranslation("popup_sellAnimal_desc");
                this.labelButton.text = TranslationManager.GetTranslation("popup_sellAnimal_btn");
            }

            // determine which refund amount to show
            if (refundMoney > 0)
            {
                this.spriteRefundAmountIcon.spriteName = "upcoin";
                this.labelRefundAmount.text = refundMoney.ToString();
            }
            else
            {
                this.spriteRefundAmountIcon.spriteName = "Diamant";
                this.labelRefundAmount.text = refundDiamonds.ToString();
            }
        }
    }

    /// <summary>
    /// Handles the event when the user clicks the confirmation button.
    /// </summary>
    public void OnClickDelete()
    {
        // close the window
        this.Close();

        // depending on the type
        if (this.type == DeleteType.Building)
        {
            GameManager.BuildModeDestroy();
        }
        else
        {
            ProductionManager.SellAnimalRequest();
        }
    }
}
