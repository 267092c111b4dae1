/*
 * Reports sessions and game events to the app tracking SDK through MATBinding. Each call is
 * wrapped in a catch-all, so exceptions from the SDK stay inside these methods and the event is
 * silently dropped.
 */
using Unibill;
using MATSDK;
using UnityEngine;

public class MobileAppTrackingManager : MonoBehaviour
{
	public static void Initialize ()
	{
		try {
			// Development servers skip initialization entirely; the event methods have no such
			// check and still call MeasureEvent.
			if (NetworkManager.IsDevServer)
				return;
			
            MATBinding.Init ("YOUR_ADVERTISER_ID", "YOUR_CONVERSION_KEY");
			// GameManager.Player must already be loaded here; otherwise the exception is swallowed
			// and no session is measured.
			MATBinding.SetUserId (GameManager.Player.ID.ToString ());
			MATBinding.MeasureSession ();
		}
		catch (System.Exception) {}
	}
	
	
	public static void TriggerEventLevelUp (int level)
	{
		try {
			MATEvent eventLevelUp = new MATEvent { name="level_achieved", level=level };
			
			MATBinding.MeasureEvent (eventLevelUp);
		}
		catch (System.Exception) {}
	}
	
	
	public static void TriggerEventPayment (PurchaseEvent purchaseEvent)
	{
		try {
			MATEvent eventPurchase = new MATEvent ();
			MATItem eventItem = new MATItem (purchaseEvent.PurchasedItem.Id);
			eventPurchase.name = "purchase";
			// The revenue and ISO currency code come from the purchased item in local currency,
			// and the store receipt is attached.
			eventPurchase.revenue = (double)purchaseEvent.PurchasedItem.priceInLocalCurrency;
			eventPurchase.currencyCode = purchaseEvent.PurchasedItem.isoCurrencySymbol;
			eventPurchase.eventItems = new MATItem[] { eventItem };
			eventPurchase.receipt = purchaseEvent.Receipt;
			
			MATBinding.MeasureEvent (eventPurchase);
		}
		catch (System.Exception) {}
	}
	
	
	public static void TriggerEventTutorialFinished ()
	{
		try {
			MATEvent eventTutorial = new MATEvent { name="tutorial_complete" };
			
			MATBinding.MeasureEvent (eventTutorial);
		}
		catch (System.Exception) {}
	}
}
