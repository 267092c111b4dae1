/*
 * Drives a building's marketplace screens. It caches marketplaces by building ID and remembers the
 * marketplace and slot the player is working on. It sends requests to list, remove, buy and
 * upgrade, and applies the server's callbacks back to the cache and the open windows. Most request
 * methods read ActualMarketplace and ActualMarketplaceSlot, so these must be set first through
 * InitializeOverview and a slot initializer. The product selection and removal windows open
 * through coroutines on the instance set in Awake. Building IDs of marketplaces that hold earned
 * money are kept in a separate list.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class MarketplaceManager : MonoBehaviour
{
	private static MarketplaceManager instance;

	/// <summary>
	/// Cache of the player's own marketplaces, one per BuildingID. InitializeOverviewCallback adds
	/// or replaces entries, and friend farm data is not stored here.
	/// </summary>
	public static List<Marketplace> Marketplaces = new List<Marketplace>();
	
	public static List<int> MoneyContainingMarketplaces { get; private set; }
	
	public static MarketplaceSlot ActualMarketplaceSlot { get; private set; }
	
	public static Marketplace ActualMarketplace { get; private set; }
	
	/// <summary>
	/// Fraction of the asking price charged for listing an item; InsertProductRequest multiplies
	/// the price by it and rounds up.
	/// </summary>
	public static float InsertionCharge;
	
	
	private void Awake ()
	{
		MarketplaceManager.instance = this;
	}
	
	
	public static void InitializeOverview (int buildingID)
	{
		// While a friend's farm is being visited, only that farm's data is requested.
		// ActualMarketplace is then set by the friend callback.
		if (GameManager.ActualVisitedFriendID != null)
			NetworkRequests.GetFriendFarmMarketplaceInfos (buildingID);
		else {
			// Set before the request is sent, so the cached entry, or null for a building not
			// cached yet, is current until InitializeOverviewCallback replaces it.
			MarketplaceManager.ActualMarketplace = MarketplaceManager.Marketplaces.Find (obj => obj.BuildingID == buildingID);
			NetworkRequests.GetMarketplaceOverview (buildingID);
		}
	}
	
	
	public static void InitializeOverviewCallback (MarketplaceManager.Marketplace marketplace)
	{
		// A new building is appended to the cache. A known one has its entry replaced by the fresh
		// object, which drops its old slots.
		int marketplaceIndex = MarketplaceManager.Marketplaces.FindIndex (obj => obj.BuildingID == marketplace.BuildingID);
		
		if (marketplaceIndex < 0)
			MarketplaceManager.Marketplaces.Add (marketplace);
		else
			MarketplaceManager.Marketplaces[marketplaceIndex] = marketplace;
		
		MarketplaceManager.ActualMarketplace = marketplace;
		((GUIMarketplaceOverview)GameManager.GetGUIElement (typeof (GUIMarketplaceOverview))).Open ();
	}
	
	
	public static void InitializeFriendFarmOverviewCallback (MarketplaceManager.Marketplace marketplace)
	{
		MarketplaceManager.ActualMarketplace = marketplace;
		((GUIMarketplaceFriendFarmOverview)GameManager.GetGUIElement (typeof (GUIMarketplaceFriendFarmOverview))).Open ();
	}
	
	
	public static void InitializeProductSelection (MarketplaceManager.MarketplaceSlot marketplaceSlot)
	{
		MarketplaceManager.ActualMarketplaceSlot = marketplaceSlot;
		// The static entry points run their coroutines on the instance stored in Awake.
		instance.StartCoroutine (instance.InitializeProductSelectionCoroutine ());
	}
	
	
	private IEnumerator InitializeProductSelectionCoroutine ()
	{
		// While a request or batch is pending, a wait screen is shown. The loop checks once per
		// frame, and one more frame passes after both are idle before the screen hides and the
		// window opens.
		if (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress) {
			GameManager.ShowWaitForNetworkScreen (true, false);
			
				
			while (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress)
				yield return null;
				
			yield return null;
			
			
			GameManager.ShowWaitForNetworkScreen (false, false);
		}
		
		((GUIMarketplaceProductSelection)GameManager.GetGUIElement (typeof (GUIMarketplaceProductSelection))).Open ();
	}
	
	
	public static void InitializeProductRemoval (MarketplaceManager.MarketplaceSlot marketplaceSlot)
	{
		MarketplaceManager.ActualMarketplaceSlot = marketplaceSlot;
		instance.StartCoroutine (instance.InitializeProductRemovalCoroutine ());
	}
	
	
	private IEnumerator InitializeProductRemovalCoroutine ()
	{
		// Same wait as for product selection, after which the removal window opens.
		if (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress) {
			GameManager.ShowWaitForNetworkScreen (true, false);
			
				
			while (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress)
				yield return null;
				
			yield return null;
			
			
			GameManager.ShowWaitForNetworkScreen (false, false);
		}
		
		((GUIMarketplaceProductRemove)GameManager.GetGUIElement (typeof (GUIMarketplaceProductRemove))).Open ();
	}
	
	
	/// <summary>
	/// Opens at once, without waiting for network traffic as selection and removal do.
	/// </summary>
	public static void InitializeSlotUpgrade (MarketplaceManager.MarketplaceSlot marketplaceSlot)
	{
		MarketplaceManager.ActualMarketplaceSlot = marketplaceSlot;
		((GUIMarketplaceUpgradeSlot)GameManager.GetGUIElement (typeof (GUIMarketplaceUpgradeSlot))).Open ();
	}
	
	
	public static void InsertProductRequest (ProductionManager.Item item, int amount, int price)
	{
		// The call does nothing without a current marketplace and slot and a non-null item, or
		// when the amount is not between 1 and the amount held.
		if (MarketplaceManager.ActualMarketplace != null && MarketplaceManager.ActualMarketplaceSlot != null && item != null && amount > 0 && amount <= item.Amount) {
			// If the amount exceeds the slot's capacity, a popup asks whether to open the slot
			// upgrade window.
			if (amount <= MarketplaceManager.ActualMarketplaceSlot.Capacity) {
				// Only the charge is compared with the player's money, not the price itself: a
				// price of 25 with InsertionCharge 0.1 gives 2.5, rounded up to 3.
				int amountWithCharge = Mathf.CeilToInt (price * InsertionCharge);
				
				// With too little money, the coin conversion flow starts instead of the request.
				if (GameManager.Player.Money >= amountWithCharge)
					NetworkRequests.InsertMarketplaceItem (MarketplaceManager.ActualMarketplace.BuildingID, item.ID, amount, price, MarketplaceManager.ActualMarketplaceSlot.ID);
				else
					CoinConvertManager.InitializeRequest ();
			}
			else {
				GUIBase guiMarketplaceSlotUpgrade = GameManager.GetGUIElement (typeof (GUIMarketplaceUpgradeSlot));
				
				
				// The popup is created with popup number 1, which is set back to 0 afterwards. The
				// Yes button is given the upgrade window and the method name "Open"; the No button
				// has no target.
				PopupManager.ChangePopupNumber (1);
				PopupManager.NewPopup (TranslationManager.GetTranslation ("marketplace_insert_notEnoughCapacity"), new PopupManager.PopupButton (TranslationManager.GetTranslation ("Yes"), guiMarketplaceSlotUpgrade, "Open"), new PopupManager.PopupButton (TranslationManager.GetTranslation ("No"), null, string.Empty));
				PopupManager.ChangePopupNumber (0);
			}
		}
	}
	
	
	public static void RemoveProductRequest ()
	{
		NetworkRequests.RemoveMarketplaceItem (MarketplaceManager.ActualMarketplace.BuildingID, MarketplaceManager.ActualMarketplaceSlot.ID);
	}
	
	
	public static void BuySlotRequest ()
	{
		// The slot price is compared with the player's coins, not money, and the
		// not-enough-currency window opens when they fall short.
		if (MarketplaceManager.ActualMarketplace.MarketplaceSlotPrice <= GameManager.Player.Coins)
			NetworkRequests.BuyMarketplaceSlot (MarketplaceManager.ActualMarketplace.BuildingID);
		else
			((GUINotEnoughCurrency)GameManager.GetGUIElement (typeof (GUINotEnoughCurrency))).Open ();
	}
	
	
	public static void UpgradeSlotRequest ()
	{
		// Only UpgradeCostCoins is compared with the player's coins before the request is sent.
		if (MarketplaceManager.ActualMarketplaceSlot.UpgradeCostCoins <= GameManager.Player.Coins)
			NetworkRequests.UpgradeMarketplaceSlot (MarketplaceManager.ActualMarketplace.BuildingID, MarketplaceManager.ActualMarketplaceSlot.ID);
		else
			((GUINotEnoughCurrency)GameManager.GetGUIElement (typeof (GUINotEnoughCurrency))).Open ();
	}
	
	
	public static void ChangeMarketplaceCallback (int buildingID, List<MarketplaceManager.MarketplaceSlot> marketplaceSlots)
	{
		// The slots from the server replace the cached list. The overview is reopened only when it
		// is already active. The chosen slot is cleared in every case, so the next action has to
		// pick a slot again.
		MarketplaceManager.Marketplace marketplace = MarketplaceManager.Marketplaces.Find (obj => obj.BuildingID == buildingID);
		
		if (marketplace != null) {
			marketplace.MarketplaceSlots = marketplaceSlots;
			
			if (((GUIMarketplaceOverview)GameManager.GetGUIElement (typeof (GUIMarketplaceOverview))).gameObject.activeInHierarchy) {
				MarketplaceManager.ActualMarketplace = marketplace;
				((GUIMarketplaceOverview)GameManager.GetGUIElement (typeof (GUIMarketplaceOverview))).Open ();
			}
		}
		
		MarketplaceManager.ActualMarketplaceSlot = null;
	}
	
	
	public static void SetMarketplaceMessage (string message)
	{
		NetworkRequests.SetMarketplaceMessage (MarketplaceManager.ActualMarketplace.BuildingID, message);
	}
	
	
	public static void SetMarketplaceMessageCallback (int buildingID, string message)
	{
		// Only the cached entry is updated; an unknown building ID is ignored.
		MarketplaceManager.Marketplace marketplace = MarketplaceManager.Marketplaces.Find (obj => obj.BuildingID == buildingID);
		
		if (marketplace != null)
			marketplace.Message = message;
	}
	
	
	public static void BuyMarketplaceOfferRequest (MarketplaceManager.MarketplaceSlot marketplaceSlot)
	{
		// The request sends the item's ID, amount and price as they stood when the offer was
		// shown. With too little money, coin conversion starts instead.
		MarketplaceManager.ActualMarketplaceSlot = marketplaceSlot;
		
		if (GameManager.Player.Money >= marketplaceSlot.Item.Price)
			NetworkRequests.BuyFriendFarmMarketplaceOffer (MarketplaceManager.ActualMarketplace.BuildingID, MarketplaceManager.ActualMarketplaceSlot.ID, MarketplaceManager.ActualMarketplaceSlot.Item.ID, MarketplaceManager.ActualMarketplaceSlot.Item.Amount, MarketplaceManager.ActualMarketplaceSlot.Item.Price);
		else
				CoinConvertManager.InitializeRequest ();
	}
	
	
	public static void BuyMarketplaceOfferCallback (int buildingID, List<MarketplaceManager.MarketplaceSlot> marketplaceSlots)
	{
		// Applied only while the same friend marketplace is still current; friend data never
		// enters Marketplaces.
		if (ActualMarketplace != null && ActualMarketplace.BuildingID == buildingID) {
			ActualMarketplace.MarketplaceSlots = marketplaceSlots;
			
			if (((GUIMarketplaceFriendFarmOverview)GameManager.GetGUIElement (typeof (GUIMarketplaceFriendFarmOverview))).gameObject.activeInHierarchy) {
				((GUIMarketplaceFriendFarmOverview)GameManager.GetGUIElement (typeof (GUIMarketplaceFriendFarmOverview))).Open ();
			}
		}
	}
	
	
	public static void SetMoneyContainingMarketplaces (List<int> moneyContainingMarketplaces)
	{
		// Replaces the whole list and calls ChangeState with Production on each matching building;
		// IDs that match no building are skipped.
		MarketplaceManager.MoneyContainingMarketplaces = moneyContainingMarketplaces;
		
		foreach (int buildingID in moneyContainingMarketplaces) {
			Building marketplace = BuildingManager.Buildings.Find (obj => obj.Data.ID == buildingID);
			
			if (marketplace != null)
				marketplace.ChangeState (Building.BuildingActionState.Production);
		}
		
	}
	
	
	public static void ReceiveMarketplaceMoneyRequest (int buildingID)
	{
		NetworkRequests.ReceiveMarketplaceMoney (buildingID);
	}
	
	
	public static void ReceiveMarketplaceMoneyCallback (int buildingID)
	{
		// List.Remove leaves the list unchanged if the ID is absent. The matching building, if
		// any, then gets ChangeState with Production.
		MarketplaceManager.MoneyContainingMarketplaces.Remove (buildingID);
		
		Building marketplace = BuildingManager.Buildings.Find (obj => obj.Data.ID == buildingID);
			
		if (marketplace != null)
			marketplace.ChangeState (Building.BuildingActionState.Production);
	}
	
	
	public static void ShowAlreadyBoughtWarning ()
	{
		// The overview is reloaded afterwards to fetch the current slots, through the friend
		// request when a friend's farm is being visited.
		PopupManager.NewPopup (TranslationManager.GetTranslation ("marketplace_warning_tooSlow"), TranslationManager.GetTranslation ("Okay"));
				
		if (ActualMarketplace != null)
			InitializeOverview (ActualMarketplace.BuildingID);
	}
	
	
	/// <summary>
	/// One marketplace building: its message, the coin price of a further slot and its slots.
	/// </summary>
	public class Marketplace
	{
		public int BuildingID;
		
		public string Message;
		
		public int MarketplaceSlotPrice;
		
		public List<MarketplaceManager.MarketplaceSlot> MarketplaceSlots;
	}
	
	
	/// <summary>
	/// Capacity caps how many units InsertProductRequest lets the player list in this slot.
	/// </summary>
	public class MarketplaceSlot
	{
		public int ID;
		
		public int Capacity;
		
		public int UpgradeCostMoney;
		
		public int UpgradeCostCoins;
		
		public List<ProductionManager.Item> UpgradeCostItems;
		
		public int UpgradeNewCapacity;
		
		/// <summary>
		/// The offer listed in the slot; BuyMarketplaceOfferRequest sends its ID, Amount and Price.
		/// </summary>
		public MarketplaceManager.MarketplaceItem Item;
	}
	
	
	public class MarketplaceItem
	{
		public int ID;
		
		public int Amount;
		
		public int Price;
	}
}
