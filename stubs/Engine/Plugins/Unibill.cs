// Stand-in for the Unibill in-app billing plug-in (Unibiller and its event and item types). The store's
// products come from the inventory below. This store takes no money: every purchase the game starts
// fails with PurchasingUnavailable, and only a test's own call to CompletePurchaseForTest completes one.
using System;

namespace Unibill
{
    /// <summary>
    /// The store's products: diamond packs in rising size, priced in euros. The game pairs them by
    /// index with the game server's paymentConfig list, so both list the same packs in the same order.
    /// </summary>
    internal static class Inventory
    {
        internal static readonly string[] Ids = { "diamonds_1", "diamonds_2" };
        internal static readonly int[] Diamonds = { 50, 120 };
        internal static readonly decimal[] Prices = { 4.99m, 9.99m };
    }
}

public enum UnibillState
{
    SUCCESS,
    SUCCESS_WITH_ERRORS,
    CRITICAL_ERROR,
}

public enum PurchaseFailureReason
{
    PurchasingUnavailable,
    UserCancelled,
}

public class PurchasableItem
{
    public string Id;
    public string LocalId;
    public string localizedTitle;
    public string localizedPriceString;
    public decimal priceInLocalCurrency;
    public string isoCurrencySymbol;
}

public class PurchaseEvent
{
    public PurchasableItem PurchasedItem;
    public string Receipt;
}

public class PurchaseFailedEvent
{
    public PurchaseFailureReason Reason;
}

public static class Unibiller
{
    public static event Action<UnibillState> onBillerReady;
    public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
    public static event Action<PurchaseFailedEvent> onPurchaseFailed;

    public static PurchasableItem[] AllPurchasableItems { get; private set; } = new PurchasableItem[0];

    public static bool Initialised { get; private set; }

    private static int orderNumber;

    /// <summary>
    /// Loads the products from the inventory and reports the store ready.
    /// </summary>
    public static void Initialise()
    {
        AllPurchasableItems = new PurchasableItem[Unibill.Inventory.Ids.Length];
        for (int i = 0; i < AllPurchasableItems.Length; i++)
        {
            decimal price = Unibill.Inventory.Prices[i];
            AllPurchasableItems[i] = new PurchasableItem
            {
                Id = Unibill.Inventory.Ids[i],
                LocalId = Unibill.Inventory.Ids[i],
                localizedTitle = Unibill.Inventory.Diamonds[i] + " Diamonds",
                localizedPriceString = price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " €",
                priceInLocalCurrency = price,
                isoCurrencySymbol = "EUR",
            };
        }
        Initialised = true;
        if (onBillerReady != null)
        {
            onBillerReady(UnibillState.SUCCESS);
        }
    }

    /// <summary>
    /// The store takes no money here: the purchase fails as unavailable.
    /// </summary>
    public static void initiatePurchase(string id)
    {
        if (onPurchaseFailed != null)
        {
            onPurchaseFailed(new PurchaseFailedEvent { Reason = PurchaseFailureReason.PurchasingUnavailable });
        }
    }

    /// <summary>
    /// For tests only: completes a purchase of the product as the store would, with a receipt made
    /// from the product id and a running order number.
    /// </summary>
    public static void CompletePurchaseForTest(string id)
    {
        orderNumber++;
        if (onPurchaseCompleteEvent != null)
        {
            PurchasableItem item = Array.Find(AllPurchasableItems, i => i.Id == id);
            onPurchaseCompleteEvent(new PurchaseEvent { PurchasedItem = item, Receipt = "{\"productId\":\"" + id + "\",\"orderId\":\"TEST." + orderNumber + "\"}" });
        }
    }
}
