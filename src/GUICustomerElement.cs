using UnityEngine;

/// <summary>
/// GUI class for a character as slot of the character menu.
/// </summary>
public class GUICustomerElement : MonoBehaviour
{
    /// <summary>
    /// The button for an active character. 
    /// </summary>
    [SerializeField]
    private UIButton buttonDisplayActiveSlot;

    /// <summary>
    /// The button for an inactive character.
    /// </summary>
    [SerializeField]
    private UIButton buttonDisplayInactiveSlot;

    /// <summary>
    /// The button for an empty character slot.
    /// </summary>
    [SerializeField]
    private UIButton buttonDisplayEmptySlot;

    /// <summary>
    /// The GUI item cost for the amount of items to deliver to the customer.
    /// </summary>
    [SerializeField]
    private GUIItemCost displayItemCost;

    /// <summary>
    /// The GUI jump linker to the building to produce the required item.
    /// </summary>
    [SerializeField]
    private GUIJumpToBuilding jumpToBuildingLinker;

    /// <summary>
    /// The GUI item amount to get if deliver the item to the customer.
    /// </summary>
    [SerializeField]
    private UILabel labelMoneyReward;

    /// <summary>
    /// The GUI item cost for skipping the cooldown of the customer slot in premium.
    /// </summary>
    [SerializeField]
    private UILabel labelSkipCustomerCost;

    /// <summary>
    /// The GUI item cooldown timer of the customer slot.
    /// </summary>
    [SerializeField]
    private UILabel labelCustomerTime;

    /// <summary>
    /// The GUI item cost for buying an additional slot in the customer slot list.
    /// </summary>
    [SerializeField]
    private UILabel labelBuyNewSlotCost;

    /// <summary>
    /// The sprite displaying the shade for the active state / selected state of the slot.
    /// </summary>
    [SerializeField]
    private UISprite spriteShadow;

    /// <summary>
    /// The active state of a character element.
    /// </summary>
    public TradingManager.Customer Data
    {
        // Null means the slot is empty.
        get;
        private set;
    }

    /// <summary>
    /// Determines if there are enough items in the storage to deliver to the selected character.
    /// </summary>
    public bool HasEnoughItems
    {
        get;
        private set;
    }

    /// <summary>
    /// Chooses one of three looks: active (no cooldown), inactive (cooldown running), or empty
    /// (null customer).
    /// </summary>
    public void Initialize(TradingManager.Customer customer)
    {
        this.Data = customer;

        if (this.Data != null)
        {
            // check if there is no cooldown left for the current customer
            if (this.Data.Duration <= 0f)
            {
                this.buttonDisplayActiveSlot.gameObject.SetActive(true);
                this.buttonDisplayInactiveSlot.gameObject.SetActive(false);
                this.buttonDisplayEmptySlot.gameObject.SetActive(false);

                // get the item information to deliver to the customer
                ProductionManager.Item itemNeeded = customer.Items[0];

                // shows how many of the item which is needed to deliver to the customer the player already has
                int ownedAmount = ProductionManager.Items.Find(obj => obj.ID == itemNeeded.ID).Amount;

                // Only the first required item is shown and checked; Initialize returns whether
                // the owned amount covers the need.
                this.HasEnoughItems = this.displayItemCost.Initialize("Icon_" + itemNeeded.ID, ownedAmount, itemNeeded.Amount);

                // setup the jump link to the building to produce the item to deliver
                this.jumpToBuildingLinker.Initialize(itemNeeded);

                // disable their collider as the user deselected it
                this.jumpToBuildingLinker.GetComponent<Collider>().enabled = false;

                // set the regular currency as reward
                this.labelMoneyReward.text = this.Data.Money.ToString();
            }
            else
            {
                // Under cooldown only the skip cost is shown; HasEnoughItems keeps its last value.
                this.buttonDisplayActiveSlot.gameObject.SetActive(false);
                this.buttonDisplayInactiveSlot.gameObject.SetActive(true);
                this.buttonDisplayEmptySlot.gameObject.SetActive(false);

                // set the cost for skipping the cooldown
                this.labelSkipCustomerCost.text = this.Data.SkipCost.ToString();
            }
        }
        else
        {
            // HasEnoughItems is not reset for an empty slot.
            this.buttonDisplayActiveSlot.gameObject.SetActive(false);
            this.buttonDisplayInactiveSlot.gameObject.SetActive(false);
            this.buttonDisplayEmptySlot.gameObject.SetActive(true);

            // set the cost for buying a new character slot
            this.labelBuyNewSlotCost.text = TradingManager.SlotCost.ToString();
        }
    }

    /// <summary>
    /// Activates the 'selected' look of the custom element.
    /// </summary>
    /// <param name="selected">If set to <c>true</c> the active / selected look is displayed.</param>
    public void SetAsSelected(bool selected)
    {
        // disable the button
        this.buttonDisplayActiveSlot.GetComponent<UIImageButton>().isEnabled = !selected;
        // Selection is shown by tilting the button 5 degrees and scaling it to 110%.
        this.buttonDisplayActiveSlot.transform.localEulerAngles = selected ? new Vector3(0f, 0f, 5f) : Vector3.zero;
        this.buttonDisplayActiveSlot.transform.localScale = selected ? new Vector3(1.1f, 1.1f, 1.1f) : Vector3.one;
        this.spriteShadow.gameObject.SetActive(selected);

        // jump button is only available after the user selects it - doesn't work at least else
        this.jumpToBuildingLinker.GetComponent<Collider>().enabled = selected;
    }

    /// <summary>
    /// The parent menu handles deselecting the previously selected slot.
    /// </summary>
    public void OnClickActiveSlot()
    {
        // save the clicked element as the selected
        ((GUICustomer)GameManager.GetGUIElement(typeof(GUICustomer))).SelectActiveCustomerElement(this);
    }

    public void OnClickInactiveSlot()
    {
        ((GUISkipCustomerCooldown)GameManager.GetGUIElement(typeof(GUISkipCustomerCooldown))).Initialize(this.Data);
    }

    public void OnClickEmptySlot()
    {
        ((GUIAddQuestSlot)GameManager.GetGUIElement(typeof(GUIAddQuestSlot))).Initialize();
    }

    /// <summary>
    /// While the cooldown runs the label updates every frame; when it ends, the slot rebuilds
    /// itself as active once.
    /// </summary>
    void Update()
    {
        // "hack" - check if the current element is an active customer in the inactive time
        if (this.Data != null)
        {
            // always update the cooldown timer
            if (this.Data.Duration > 0f)
            {
                // show the remaining cooldown of the customer slot
                string translation = TranslationManager.GetTranslation("trading_nextCustomer");
                // Seconds are rounded up, so 0.2 seconds left still shows as 1 second.
                this.labelCustomerTime.text = translation + "\n\n" + TimeAddon.ConvertSecondsToTimeString(Mathf.CeilToInt(this.Data.Duration), TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false);
            }
            else if (this.buttonDisplayInactiveSlot.gameObject.activeSelf && this.Data.Duration <= 0f)
            {
                // Guarded by the inactive button being shown, so an already active slot is not
                // rebuilt every frame.
                this.Initialize(this.Data);
            }
        }
    }
}
