using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// GUI class for the character delivery feature.
/// </summary>
public class GUICustomer : GUIBase
{
    /// <summary>
    /// The customer slot list with all character slots and menus.
    /// </summary>
    [SerializeField]
    private List<GUICustomerElement> customerElements;

    /// <summary>
    /// The button instance of the deliver button.
    /// </summary>
    [SerializeField]
    private UIButton buttonDeliverCustomer;

    /// <summary>
    /// The button instance of the dismissal button.
    /// </summary>
    [SerializeField]
    private UIButton buttonDismissCustomer;

    /// <summary>
    /// The label display the current truck driving time.
    /// </summary>
    [SerializeField]
    private UILabel labelTruckTime;

    /// <summary>
    /// The currecnt selected customer slot.
    /// </summary>
    private GUICustomerElement selectedCustomerElement;

    /// <summary>
    /// Slots are filled in order from TradingManager.Customers; extra slots get null and show as
    /// empty, purchasable slots.
    /// </summary>
    public void Initialize()
    {
        // iterate through all sale slots
        for (int i = 0; i < this.customerElements.Count; i++)
        {
            // check if there is a customer for the slot
            if (i < TradingManager.Customers.Count)
            {
                this.customerElements[i].Initialize(TradingManager.Customers[i]);
            }
            else
            {
                // Customers beyond the number of slots are not shown.
                this.customerElements[i].Initialize(null);
            }
        }

        // deactivate the action buttons
        this.SelectActiveCustomerElement(null);
    }

    /// <summary>
    /// Passing null clears the selection and hides the dismiss button; the previous element is
    /// always deselected first.
    /// </summary>
    public void SelectActiveCustomerElement(GUICustomerElement customerElement)
    {
        // check if there is an old selected customer
        if (this.selectedCustomerElement != null)
        {
            // deactivate its selected state
            this.selectedCustomerElement.SetAsSelected(false);
        }

        // check if the customer is valid
        if (customerElement != null)
        {
            // active the selected state
            customerElement.SetAsSelected(true);
        }

        // save the new value
        this.selectedCustomerElement = customerElement;

        // toggle theGUI
        this.buttonDismissCustomer.gameObject.SetActive(this.selectedCustomerElement != null);
    }

    /// <summary>
    /// Handle the event when the user clicks the 'dismissal' button.
    /// </summary>
    public void OnClickDismiss()
    {
        ((GUIDeleteQuest)GameManager.GetGUIElement(typeof(GUIDeleteQuest))).Initialize(this.selectedCustomerElement.Data);
    }

    /// <summary>
    /// Handle the event when the user clicks the 'deliver' button.
    /// </summary>
    public void OnClickDeliver()
    {
        // serve this customer!
        TradingManager.ServeCustomerRequest(this.selectedCustomerElement != null ? this.selectedCustomerElement.Data : null);

        // close the menu
        this.OnClickClose();
    }

    /// <summary>
    /// Handle the event when the user clicks the 'lease truck' button.
    /// </summary>
    public void OnClickLeaseTruck()
    {
        // The base Open is used here because no initialization data is needed.
        GameManager.GetGUIElement(typeof(GUILeaseTruck)).Open();
    }

    public void OnClickClose()
    {
        // deselect any selected slot
        this.SelectActiveCustomerElement(null);

        // Deselection happens first so no element keeps its enlarged look or active jump collider
        // on reopening.
        GameManager.CloseOpenWindow();
    }

    /// <summary>
    /// Handle the event when the user clicks the 'wholesale' button.
    /// </summary>
    public void OnClickWholesale()
    {
        // opens the wholesale menu
        GameManager.OpenWholesaleCustomerMenu();
    }
    /// <summary>
    /// Only the first truck is checked; any time in transit enables the deliver button regardless
    /// of selection.
    /// </summary>
    void Update()
    {
        // A positive TransitDuration means the truck is still driving.
        if (TradingManager.Trucks[0].TransitDuration > 0f)
        {
            // activate the 'deliver' button as soon as a truck is available
            if (!this.buttonDeliverCustomer.isEnabled)
            {
                this.buttonDeliverCustomer.isEnabled = true;
            }

            // display the driving time
            if (!this.labelTruckTime.gameObject.activeSelf)
            {
                this.labelTruckTime.gameObject.SetActive(true);
            }

            // display the time info
            labelTruckTime.text = TimeAddon.ConvertSecondsToTimeString((int)TradingManager.Trucks[0].TransitDuration, TimeAddon.TimeFormatOptions.MinutesSeconds, false);
        }
        else
        {
            // Once the truck is back, delivery needs a selected customer with enough stored items.
            this.labelTruckTime.text = TranslationManager.GetTranslation("trading_ready");

            // check if a quest is selected and if the player has enough items is stored
            bool canDeliver = this.selectedCustomerElement != null && this.selectedCustomerElement.HasEnoughItems;

            // check if the state has changed
            if (canDeliver != this.buttonDeliverCustomer.isEnabled)
            {
                // save the new value
                this.buttonDeliverCustomer.isEnabled = canDeliver;
            }
        }
    }
}
