/*
 * Runs the exchange of premium coins for money. Opening the conversion menu also asks the server
 * for the current rate, and the reply stores a rounded money-per-premium rate and opens the menu
 * again. A conversion is sent to the server only when the player holds enough coins, and the
 * server's reply plays the conversion sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinConvertManager : MonoBehaviour 
{
    [SerializeField] private AudioClip soundConvert;

    private static CoinConvertManager instance;

    public static int ExchangeRate;
    public static ShopManager.ShopEntry ShopEntryToReopen;

    private void Awake()
    {
        instance = this;
    }

    public static void InitializeRequest()
    {
        InitializeRequest(null);
    }

    public static void InitializeRequest(ShopManager.ShopEntry shopEntryToReopen)
    {
        // The parameterless overload passes null here, so no shop entry is kept for reopening.
        ShopEntryToReopen = shopEntryToReopen;

        GameManager.CloseOpenWindow();

        GameManager.GetGUIElement(typeof(GUICoinConvertMenu)).Open();
        GameManager.GetGUIElement(typeof(GUIShopInfo)).Close();

        // The reply's rate replaces the one of the config (InitializeCallback).
        NetworkRequests.GetPremiumExchangeRate();
    }

    public static void InitializeCallback(int premium, int money)
    {
        // The rate is money divided by premium, rounded to the nearest whole number; for example
        // premium 3 and money 100 give 33.33, stored as 33.
        ExchangeRate = Mathf.RoundToInt((1f / (float)premium) * (float)money);

        GameManager.CloseOpenWindow();

        GameManager.GetGUIElement(typeof(GUICoinConvertMenu)).Open();
        GameManager.GetGUIElement(typeof(GUIShopInfo)).Close();
    }

    public static void ConvertPremiumRequest(int premium)
    {
        // Coins are compared against the premium amount, so the request only goes out when the
        // player can pay it; otherwise the not-enough-currency window opens instead.
        if (GameManager.Player.Coins >= premium)
        {
            NetworkRequests.ConvertPremiumToMoney(premium);
        }
        else
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }
    }

    public static void ConvertPremiumCallback()
    {
        AudioManager.PlaySound(instance.soundConvert, 1f);
    }
}
