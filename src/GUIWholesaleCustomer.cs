/*
 * Window for the wholesale customer. It switches between an active state, where the requested
 * items can be delivered or dismissed, and a cooldown state, where only skipping is offered. The
 * state is read from WholesaleCustomerManager through isActive on each Open and each Update. Open
 * fills the value shifter, the texts, the item slots and the button visibility. Update only keeps
 * the countdown label current. The button handlers forward to the managers.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIWholesaleCustomer : GUIBase {
    //--- Editor Properties ---------------------------

    [SerializeField]
    private UILabel labelTimeRemaining;
    [SerializeField]
    private UILabel labelTimeRemainingDescription;
    [SerializeField]
    private UILabel labelDescription;
    [SerializeField]
    private UIValueShift valueShift;
    [SerializeField]
    private UIButton buttonDeliver;
    [SerializeField]
    private UIButton buttonDismiss;
    [SerializeField]
    private UIButton buttonSkipCooldown;

    [SerializeField]
    private List<GUIItemCost> itemList = new List<GUIItemCost>();

    //--- Properties -----------------------------------

    private static bool isActive
    {
        // The customer counts as active once StartTime has counted down to zero or below. For
        // example, a StartTime of 30 means the window shows a 30 second cooldown instead of the
        // request.
        get { return WholesaleCustomerManager.StartTime <= 0f; }
    }

    //--- Methods ----------------------------------------------

    #region Open & Close

    public override void Open()
    {
        // With no requested items the window is not opened at all and nothing is filled.
        if (WholesaleCustomerManager.RequestedItems != null)
        {
            base.Open();

            // The shifter is visible only while active, and it is reset from the manager's reward
            // value and exchange ratio on every open.
            valueShift.gameObject.SetActive(isActive);
            valueShift.BaseValue = WholesaleCustomerManager.RewardValue;
            valueShift.ExchangeRateLeft = WholesaleCustomerManager.RewardValueExchangeRatio;
            valueShift.ResetValues();

            // While active the label shows the time to EndTime, otherwise the time to StartTime,
            // with fractional seconds dropped by the int cast.
            labelTimeRemaining.text = TimeAddon.ConvertSecondsToTimeString(
                isActive ? (int)WholesaleCustomerManager.EndTime : (int)WholesaleCustomerManager.StartTime, 
                TimeAddon.TimeFormatOptions.HoursMinutesSeconds);

            labelDescription.text = isActive ? 
                TranslationManager.GetTranslation("wholesale_activeDesc") : TranslationManager.GetTranslation("wholesale_inactiveDesc");

            labelTimeRemainingDescription.text = isActive ?
                TranslationManager.GetTranslation("wholesale_activeTimeRemainingDesc") : TranslationManager.GetTranslation("wholesale_inactiveTimeRemainingDesc");

            bool enoughResources = true;

            // Only while active, slot i shows requested item i together with the player's current
            // amount of that item. Slots beyond the request, and every slot during cooldown, are
            // hidden.
            for (int i = 0; i < itemList.Count; i++)
            {
                if (isActive && i < WholesaleCustomerManager.RequestedItems.Count)
                {
                    int amount = ProductionManager.Items.Find(obj => obj.ID == WholesaleCustomerManager.RequestedItems[i].ID).Amount;

                    itemList[i].gameObject.SetActive(true);
                    enoughResources &= itemList[i].Initialize("Icon_" + WholesaleCustomerManager.RequestedItems[i].ID.ToString(),
                        amount, WholesaleCustomerManager.RequestedItems[i].Amount);

                    // Each slot object must also carry a GUIJumpToBuilding component, which
                    // receives the requested item.
                    itemList[i].GetComponent<GUIJumpToBuilding>().Initialize(WholesaleCustomerManager.RequestedItems[i]);
                }
                else
                {
                    itemList[i].gameObject.SetActive(false);
                }
            }

            // Deliver and dismiss appear only while active, and deliver is clickable only if every
            // shown slot's Initialize returned true. Skip cooldown appears only during the
            // cooldown.
            buttonDeliver.gameObject.SetActive(isActive);
            if (isActive)
            {
                buttonDeliver.isEnabled = enoughResources;
            }
            buttonDismiss.gameObject.SetActive(isActive);
            buttonSkipCooldown.gameObject.SetActive(!isActive);
        }
    }

    #endregion

    #region Button events

    /// <summary>
    /// Handles the click on the serve button.
    /// </summary>
	public void OnClickDeliver ()
    {
	    // The amount currently chosen on the left side of the value shifter is sent with the serve
	    // request.
	    WholesaleCustomerManager.ServeCustomerRequest(valueShift.ValueLeft);
	}

    /// <summary>
    /// Handles the click on the dismiss button.
    /// </summary>
	public void OnClickDismiss ()
    {
        // The popup number is set to 1 for this confirmation and restored to 0 right after it is
        // created.
        PopupManager.ChangePopupNumber(1);
        // "No" has no target, while "Yes" calls OnClickDismissConfirmation on this component by
        // its name string, so renaming that method breaks the confirmation.
        PopupManager.NewPopup(TranslationManager.GetTranslation("wholesale_dismissConfirmation"),
            new PopupManager.PopupButton(TranslationManager.GetTranslation("No"), null, string.Empty),
            new PopupManager.PopupButton(TranslationManager.GetTranslation("Yes"), this, "OnClickDismissConfirmation"));
        PopupManager.ChangePopupNumber(0);
	}

    /// <summary>
    /// Handles the click on the dismiss confirmation button.
    /// </summary>
	public void OnClickDismissConfirmation ()
    {
        WholesaleCustomerManager.DismissCustomerRequest();
	}

    /// <summary>
    /// Handles the clicking on the skip button.
    /// </summary>
	public void OnClickSkipCooldown ()
    {
	    WholesaleCustomerManager.OpenSkipCustomerCooldownWindowRequest();
	}

    /// <summary>
    /// Handles the clicking on the close button.
    /// </summary>
	public void OnClickClose ()
    {
	    GameManager.CloseOpenWindow();
	}

    /// <summary>
    /// Handles the clicking on the customer menu button.
    /// </summary>
	public void OnClickCustomerMenu ()
    {
	    TradingManager.InitializeMenu();
	}

    #endregion

    #region unity events

    void Update()
    {
        // The countdown is recomputed every frame with the same active or cooldown rule as Open.
        labelTimeRemaining.text = TimeAddon.ConvertSecondsToTimeString(
            isActive ? (int)WholesaleCustomerManager.EndTime : (int)WholesaleCustomerManager.StartTime,
                TimeAddon.TimeFormatOptions.HoursMinutesSeconds);
    }
    #endregion
}
