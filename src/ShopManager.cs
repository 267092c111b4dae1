using UnityEngine;
using System;
using System.Collections.Generic;

//----------------------------------------------
//
// The Shop Manager handles the buyable items in the shop
// This includes: Decoration, Stables, Tools, Animals,...
//
// Also handles the methods for applying certain upgrades
//
//----------------------------------------------



public class ShopManager : MonoBehaviour 
{
	
	public static bool IsLoading {get; private set;}
	public static List<ShopEntry> ShopEntries {get; private set;}
	/// <summary>
	/// Goes through the scene instance, so it throws before Awake has run.
	/// </summary>
	public static ShopTab ActualShopTab
	{
		get {return instance.shopTab;}
		set {instance.shopTab = value;}
	}
	public static ShopEntry ActualShopEntry {get {return instance.actualShopEntry;}}
	public static List<GUIShopElement> ActualShopElements {get {return instance.actualShopElements;}}

	private static ShopManager instance;
	public GUIShopElement ShopElementPrefab;
	[SerializeField] private AudioClip buySound;
	
	private ShopTab shopTab;
	private readonly List<GUIShopElement> actualShopElements = new List<GUIShopElement>();
	private ShopEntry actualShopEntry;
	
	public enum ShopTab{Fields, Buildings, Decoration, Animals, Tools}
	
	//---------------------------------------------------------------------
	// This class contains all necessary data of an entry inside the shop window (Buildings, decoration, animals, ...)
	// Afterwards this entry gets resized, formatted -> and handled accordingly in an different methods
	//---------------------------------------------------------------------
	[Serializable]
	public class ShopEntry
	{
		public string Name;
		public string ID;
		public ShopTab Category;
		public int BuildingID;
		public string Description;
		public int RequiredLevel;
		public int RequiredBuilding;
		public int CostMoney;
		public int CostCoins;
		public List<ProductionManager.Item> CostItems;
		public int? NextLevel;
		public int? MaxCount;
		public int? CurrentCount;
		public int? Discount;
		public bool PurchaseableInShop;
		/// <summary>
		/// Any entry with CostCoins of 0 or less counts as a money purchase, and CostMoney is then
		/// the price that applies.
		/// </summary>
		public bool PurchaseableWithMoney {get {return (CostCoins <= 0);}}
	}

	void Awake () 
	{
		instance = this;
		actualShopEntry = null;
	}
	
	
	
	//---------------------------------------------------------------------
	// This method initializes the gui without a selected shop entry
	//---------------------------------------------------------------------
	public static void Initialize () 
	{
		// Each overload sets IsLoading, which lets the next SetShopEntries call sort the list and
		// build a tab. Otherwise the entries are only stored.
		instance.actualShopEntry = null;
		NetworkRequests.GetShopInventory();
		IsLoading = true;
	}
	
	
	
	
	//---------------------------------------------------------------------
	// This method too initializes the gui, but it returns a selected shop entry
	// Will be called by a resource conversion window
	//---------------------------------------------------------------------
	public static void Initialize(ShopEntry shopEntry) 
	{
		// Remembers the entry so SetShopEntries opens its category and highlights it.
		instance.actualShopEntry = shopEntry;
		NetworkRequests.GetShopInventory();
		IsLoading = true;
	}
	
	//---------------------------------------------------------------------
	// This method initializes the gui from a specific tab
	// Will be called by a resource conversion window
	//---------------------------------------------------------------------
	public static void Initialize (ShopTab shopTab) 
	{
		ActualShopTab = shopTab;
		instance.actualShopEntry = null;
		NetworkRequests.GetShopInventory();
		IsLoading = true;
	}
	
	
	
	//---------------------------------------------------------------------
	// This method saves all shop entries in a list and sorts them by level
	// Afterwards it initializes the correct shop tab
	//---------------------------------------------------------------------
	public static void SetShopEntries(List<ShopEntry> shopEntries)
	{	
		ShopEntries = shopEntries;
		
		if (IsLoading) 
		{
			// Sorts in place by RequiredLevel, then by CostCoins, both ascending. List.Sort is not
			// stable, so entries equal on both keys may change order.
			shopEntries.Sort((x, y) => {
				if (x.RequiredLevel == y.RequiredLevel) {
					if (x.CostCoins == y.CostCoins) {
						return 0;
					}
					return (x.CostCoins > y.CostCoins) ? 1 : -1;
				}
				return (x.RequiredLevel > y.RequiredLevel) ? 1 : -1;	
			});
			
			// A pending entry overrides the stored tab and opens that entry's category.
			if (instance.actualShopEntry != null) 
			{
				ChangeShopTab(instance.actualShopEntry.Category);
			} 
			else 
			{
				ChangeShopTab(ActualShopTab);
			}
			
			IsLoading = false;
		}
	}
	
	
	
	
	//---------------------------------------------------------------------
	// This method filters the according shop entries and creates tabs ordered by category (Buildings, tools, decoration, etc.)
	//---------------------------------------------------------------------
	public static void ChangeShopTab(ShopTab shopTab) 
	{
		instance.shopTab = shopTab;
		
		// An empty or missing list leaves the current elements and window as they are. Only the
		// tab field changes.
		if (ShopEntries != null && ShopEntries.Count > 0) 
		{
			DestroyShopElements();
			
			List<ShopEntry> tabShopEntries = ShopEntries.FindAll(obj => obj.Category == shopTab);
			
			GUIBottom gui = (GUIBottom) GameManager.GetGUIElement(typeof (GUIBottom));
			gui.ChangeScrollView(0);
			
			foreach (ShopEntry shopEntry in tabShopEntries)
			{
				// Entries not purchasable in the shop are filtered out here, so they never get an
				// element.
				if (shopEntry.PurchaseableInShop)
				{
					GameObject go = (GameObject)Instantiate(instance.ShopElementPrefab.gameObject);
					GUIShopElement gui_element = go.GetComponent<GUIShopElement>();
					
					gui_element.Initialize(shopEntry);
					
					// Passes true only for the element whose ID matches the remembered entry, so
					// the GUI can focus it.
					gui.AddElementsToTable(gui_element.gameObject, ((instance.actualShopEntry != null) && (shopEntry.ID == instance.actualShopEntry.ID)));
					
					instance.actualShopElements.Add(gui_element);
				}
			}
			
			// If the shop is not open, open shop. Else update tabs.
			if (GameManager.ActualGameState != GameManager.GameState.Shop)
				GameManager.OpenShop();
			
			((GUIShop)GameManager.GetGUIElement(typeof(GUIShop))).UpdateTabs();
		}
	}
	
	
	
	
	//---------------------------------------------------------------------
	// This method destroys all elements that are shown by the selected shop tab
	//---------------------------------------------------------------------
	public static void DestroyShopElements()
	{
		// Elements are destroyed and then cleared, so the list never holds destroyed objects.
		if (instance.actualShopElements != null && instance.actualShopElements.Count > 0)
		{
			foreach (GUIShopElement go in instance.actualShopElements)
			{
				Destroy(go.gameObject);
			}
			
			instance.actualShopElements.Clear();
		}
	}
	
	
	
	
	//---------------------------------------------------------------------
	// This method triggers a request for the game server to buy an certain item of the shop depending on the currency
	//---------------------------------------------------------------------
	public static void BuyItem(ShopEntry shopEntry)
	{
		// The affordability check uses only the currency that applies. Not enough money opens coin
		// conversion; not enough coins opens the currency info.
		if ((shopEntry.PurchaseableWithMoney && shopEntry.CostMoney <= GameManager.Player.Money) || (!shopEntry.PurchaseableWithMoney && shopEntry.CostCoins <= GameManager.Player.Coins))
		{
			GameManager.CloseOpenWindow();
			
			// Stored before the request is sent, so the purchase flow can still reach the bought
			// entry.
			instance.actualShopEntry = shopEntry;
			AudioManager.PlaySound(instance.buySound, 1f);
			NetworkRequests.BuyBuilding(shopEntry.ID);
		}
		else if (shopEntry.PurchaseableWithMoney)
		{			
			//trigger the coin convert window with the chosen entry and its money cost
			CoinConvertManager.InitializeRequest(shopEntry);
		}
		else
		{
			GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
		}
	}
	
	
	
	//---------------------------------------------------------------------
	// This method triggers the item information window
	// -> Connected to information button on shop items
	//---------------------------------------------------------------------
	public static void ShowInfo(ShopEntry shopEntry) 
	{
		if (shopEntry != null) 
		{
			instance.actualShopEntry = shopEntry;
			NetworkRequests.GetShopBuildingInfo(shopEntry.ID);
		}
	}
	
	//---------------------------------------------------------------------
	// This method handles the callback after the item information request
	// -> Will be called by a network request
	// Overloaded method for Animals and Buildings
	//---------------------------------------------------------------------
	public static void ShowInfoCallback(List<int> ids, bool isStable) 
	{
		// A null entry means the info was cancelled (CancelItem) or never requested, so a late
		// response is dropped.
		if (ActualShopEntry != null)
		{
			((GUIShopInfo)GameManager.GetGUIElement(typeof (GUIShopInfo))).Initialize(ids, isStable);
		}
		
	}
	
	//---------------------------------------------------------------------
	// This method handles the callback after the item information request
	// -> Will be called by a network request
	// Overloaded method for tools and decoration
	//---------------------------------------------------------------------
	public static void ShowInfoCallback(List<ProductionManager.Item> items) 
	{		
		if (ActualShopEntry != null) {
			((GUIShopInfo)GameManager.GetGUIElement(typeof (GUIShopInfo))).Initialize(items);
		}
		
	}
	
	
	
	//---------------------------------------------------------------------
	// This method handles the level lock method -> usable by the shop entries to show the amount of missing levels 
	//---------------------------------------------------------------------
	public static void ShowNotEnoughLevelPopup(ShopEntry shopEntry)
	{
		((GUINotEnoughLevel)GameManager.GetGUIElement(typeof(GUINotEnoughLevel))).Initialize(shopEntry);
	}

	
	//---------------------------------------------------------------------
	// This method resets the actual shop entry
	// -> Will be called by a button to close the buy resource window alltogather
	//---------------------------------------------------------------------
	public static void CancelItem() 
	{
		// Clearing this also makes ShowInfoCallback ignore any info response still pending.
		instance.actualShopEntry = null;
	}
	
	
}
