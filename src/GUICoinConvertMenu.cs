using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// GUI class for the coin conversion feature.
/// </summary>
public class GUICoinConvertMenu : GUIBase
{
    /// <summary>
    /// The text input field for the premium amount by the user.
    /// </summary>
    [SerializeField]
    private UIInput inputPremium;

    /// <summary>
    /// The text label which shows the regular amount of the conversion.
    /// </summary>
    [SerializeField]
    private UILabel labelMoney;

    /// <summary>
    /// The target transform of the coin conversion.
    /// </summary>
    [SerializeField]
    private Transform spriteCoinTransformTo;

    /// <summary>
    /// The prefab currently used to spawn the coin animation.
    /// </summary>
    [SerializeField]
    private TweenTransform coinTransformPrefab;

    /// <summary>
    /// The button decreasing the current premium amount.
    /// </summary>
    [SerializeField]
    private UIButton buttonDecrease;

    /// <summary>
    /// The current premium amount.
    /// </summary>
    private int coins
    {
        // Kept at 1 or more by OnChangeInput and by the decrease button being disabled at 1.
        get;
        set;
    }

    void Awake()
    {
        // Set the event when the user changes the text input
        List<EventDelegate> onChangeDelegates = new List<EventDelegate>();
        // The delegate is bound by method name, so renaming OnChangeInput breaks the binding
        // without a compile error.
        onChangeDelegates.Add(new EventDelegate(this, "OnChangeInput"));
        // This replaces any onChange delegates set in the inspector rather than adding to them.
        inputPremium.onChange = onChangeDelegates;
    }

    public override void Open()
    {
        // initialize the display
        inputPremium.value = "1";
        // Called explicitly because setting the value in code may not raise onChange before the
        // menu is shown.
        OnChangeInput();

        base.Open();
    }

    public void OnChangeInput()
    {
        // get the input value - if the value is not a number, use 1
        int value;
        // Empty or non-numeric input, or a number that overflows int, falls back to 1.
        if (int.TryParse(inputPremium.value, out value))
        {
            coins = value;
        }
        else
        {
            coins = 1;
        }

        // can't convert less than one premium
        if (coins <= 0)
        {
            // Zero and negative amounts are clamped, so a typed "0" or "-3" shows as 1.
            coins = 1;
        }

        // update the display
        UpdateDisplay();
    }

    /// <summary>
    /// Conver the current premium to regular.
    /// </summary>
    public void OnClickConvert()
    {
        // The animation object is instantiated per click and is not tracked or destroyed here.
        TweenTransform coinAnimation = (TweenTransform)Instantiate(this.coinTransformPrefab);
        coinAnimation.from = labelMoney.transform;
        coinAnimation.to = this.spriteCoinTransformTo;
        // The request is sent right away; the animation does not wait for the server answer.
        coinAnimation.PlayForward();

        // Request the conversion at the server
        CoinConvertManager.ConvertPremiumRequest(this.coins);
    }

    /// <summary>
    /// Increases the current premium.
    /// </summary>
    public void IncreaseValue()
    {
        // increase the value
        coins += 1;

        // update the display
        UpdateDisplay();
    }

    /// <summary>
    /// Decreases the current premium.
    /// </summary>
    public void DecreaseValue()
    {
        // decrease the value
        coins -= 1;

        // update the display
        UpdateDisplay();
    }

    /// <summary>
    /// Updates the display of the converter.
    /// </summary>
    void UpdateDisplay()
    {
        // update the input value
        inputPremium.value = coins.ToString();

        // multiply the premium value by the current exchange rate to get the regular coins
        labelMoney.text = (coins * CoinConvertManager.ExchangeRate).ToString();

        // only enable the button if there is a premium value higher than 1
        buttonDecrease.isEnabled = coins > 1;
    }

    public void OnClickClose()
    {
        Close();
    }

    public override void Close()
    {
        // reopens the shop - needed if the user opened the shop to buy missing premium items
        if (CoinConvertManager.ShopEntryToReopen != null)
        {
            // re-init the shop to the last menu (same reason)
            ShopManager.Initialize(CoinConvertManager.ShopEntryToReopen);

            // reopen the details menu
            ShopManager.ShowInfo(CoinConvertManager.ShopEntryToReopen);

            // reset field
            CoinConvertManager.ShopEntryToReopen = null;
        }

        // The shop is reopened before the base close, so the shop entry is restored even though
        // this menu goes away.
        base.Close();
    }
}
