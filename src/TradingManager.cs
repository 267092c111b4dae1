using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// The trading manager manages all customer data and handles customer request operations.
/// </summary>
public class TradingManager : MonoBehaviour
{
	/// <summary>
	/// Singleton instance.
	/// </summary>
	private static TradingManager instance = null;

	//Audio Sounds
	[SerializeField]
	private AudioClip GetMoneySound;

	[SerializeField]
	private AudioClip skipCooldownSound;

	/// <summary>
	/// The actual list of customers.
	/// </summary>
	public static List<Customer> Customers
	{
		get;
		private set;
	}

	/// <summary>
	/// The actual list of trucks.
	/// </summary>
	public static List<Truck> Trucks
	{
		get;
		private set;
	}

	/// <summary>
	/// All data techniqually necessary to process a customer quest.
	/// </summary>
	public class Customer
	{
		public int ID;
		public int Money;
		public float Duration; //Time delta to next customer in seconds
		public int Avatar;
		public List<ProductionManager.Item> Items;
		public int? SkipCost;
	}

	/// <summary>
	/// All data techniqually necessary to process a truck request.
	/// </summary>
	public class Truck
	{
		public int ID;
		public int Money;
		public float TransitDuration; //Remaining travel time in seconds
		public float LeasingDuration; //Remaining leasing time in seconds
		public TruckDisplay Object; //The gameobject (truck) of this instance.
	}

	/// <summary>
	/// All data techniqually necessary to process a leasing type request.
	/// </summary>
	public class LeasingType
	{
		public int ID;
		public int TruckID;
		public int Cost;
		public int Duration;
		public int Discount;
	}

	/// <summary>
	/// All available trucks that can be leased.
	/// </summary>
	public static List<LeasingType> LeasingTypes
	{
		get;
		private set;
	}

	/// <summary>
	/// Cost to buy a new customer slot.
	/// </summary>
	public static int SlotCost
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Values at or below zero mean no pending check; Update only counts down while the timer is
	/// above zero.
	/// </summary>
	private float tradingPostUpdateTimer = -1;

	/// <summary>
	/// Sets the computed customer data as the actual data for costumers in the trading manager.
	/// </summary>
	/// <param name="customers"></param>
	public static void SetQuestsCallback(List<Customer> customers)
	{
		//Change data
		Customers = customers;

		// Refreshes the trading post state so its display matches the new customer list.
		BuildingTradingPost.Instance.ChangeState(Building.BuildingActionState.Production);

		// The customer menu is only rebuilt when it is the active screen.
		if (GameManager.ActualGameState == GameManager.GameState.Trading)
		{
			((GUICustomer)GameManager.GetGUIElement(typeof(GUICustomer))).Initialize();
		}
	}

	public static void SetSlotCostCallback(int slotCost)
	{
		SlotCost = slotCost;
	}

	/// <summary>
	/// Sets the truck data.
	/// </summary>
	/// <param name="trucks"></param>
	public static void SetTruckDataCallback(List<Truck> trucks)
	{
		//Remove trucks
		foreach (Truck oldTruckData in Trucks)
		{
			// A truck missing from the new list loses its scene object here; trucks still present
			// keep theirs below.
			if (!trucks.Exists(obj => obj.ID == oldTruckData.ID))
			{
				Destroy(oldTruckData.Object.gameObject);
			}
		}

		//Add trucks
		foreach (Truck newTruckData in trucks)
		{
			Truck tData = Trucks.Find(obj => obj.ID == newTruckData.ID);
			if (tData == null)
			{
				// The prefab path is built from the truck ID, so every truck ID the server sends
				// needs a matching "Trucks/Truck<ID>" resource.
				GameObject g = (GameObject)Instantiate(Resources.Load("Trucks/Truck" + newTruckData.ID));
				newTruckData.Object = g.GetComponent<TruckDisplay>();
			}
			else
			{
				// The old data object is dropped but its scene object is carried over, so a kept
				// truck is not spawned twice.
				newTruckData.Object = tData.Object;
			}
		}

		//New Data
		Trucks = trucks;

		//Initialize triggers
		Trucks.ForEach(obj => obj.Object.Initialize());

		//Set States
		BuildingTradingPost.Instance.ChangeState(Building.BuildingActionState.Truck);
	}

	/// <summary>
	/// Sets the leasing types.
	/// </summary>
	/// <param name="leasingTypes"></param>
	public static void SetLeasingTypes(List<LeasingType> leasingTypes)
	{
		LeasingTypes = leasingTypes;
	}

	/// <summary>
	/// Initializes the menu. 
	/// </summary>
	public static void InitializeMenu()
	{
		//If one arrived truck with money is found, we should first start get truck money, else just open the trading menu
		Truck lessableFinishedTruck = Trucks.Find(obj => obj.TransitDuration <= 0 && obj.Money > 0);
		// Collecting truck money takes priority over opening the menu.
		if (lessableFinishedTruck != null)
		{
			GetTruckMoneyRequest();
		}
		else
		{
			instance.StartCoroutine(InitializeMenuCoroutine());
		}
	}

	static IEnumerator InitializeMenuCoroutine()
	{
		// Opening the menu while a request is running could show stale data, so a wait screen is
		// held until all network traffic ends.
		if (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress)
		{
			GameManager.ShowWaitForNetworkScreen(true, false);

			while (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress)
				yield return null;

			// One more frame passes after the requests finish, before the wait screen closes.
			yield return null;

			GameManager.ShowWaitForNetworkScreen(false, false);

		}

		GameManager.OpenTradingMenu();

		((GUICustomer)GameManager.GetGUIElement(typeof(GUICustomer))).Initialize();
	}

	/// <summary>
	/// Serves the customer request.
	/// </summary>
	/// <param name="quest">Quest.</param>
	public static void ServeCustomerRequest(Customer quest)
	{
		// Only the first truck in the list is checked; serving needs it back from its trip,
		// otherwise the accelerate dialog opens.
		if (Trucks[0].TransitDuration <= 0)
		{
			// If an order would use the last agriculture item, a warning is shown instead,
			// pointing at a field with fewer than four productions.
			ProductionManager.Item lastItem = quest.Items.Find(ProductionManager.IsLastAgricultureItem);
			if (lastItem != null)
			{
				((GUILastItem)GameManager.GetGUIElement(typeof(GUILastItem))).Initialize(lastItem, BuildingManager.Buildings.Find(obj => obj is BuildingField && ProductionManager.Productions.FindAll(obj2 => obj2.BuildingID == obj.Data.ID).Count < 4));
			}
			else
			{
				// Money left on the arrived truck is collected before the next delivery is sent.
				if (Trucks[0].Money > 0)
				{
					NetworkRequests.GetTruckMoney();
				}
				
				NetworkRequests.ServeCustomer(quest.ID);

				CrossPromotionManager.Show();
			}
		}
		else
		{
			((GUITruckAccelerate)GameManager.GetGUIElement(typeof(GUITruckAccelerate))).Initialize(1);
		}
	}
	
	/// <summary>
	/// Deletes the customer request.
	/// </summary>
	/// <param name="quest">Quest.</param>
	public static void DeleteQuestRequest(Customer quest)
	{
		NetworkRequests.DismissCustomer(quest.ID);
	}

	/// <summary>
	/// Gets the truck money request.
	/// </summary>
	public static void GetTruckMoneyRequest()
	{
		NetworkRequests.GetTruckMoney();
		AudioManager.PlaySound(instance.GetMoneySound, 1);
	}

	/// <summary>
	/// Leases the truck request.
	/// </summary>
	/// <param name="id">The identifier.</param>
	public static void LeaseTruckRequest(int id)
	{
		// Find returns null for an unknown ID, so the ID must come from LeasingTypes.
		LeasingType lType = LeasingTypes.Find(obj => obj.ID == id);
        // Only a local check; the server still decides whether the rent goes through.
        if (lType.Cost <= GameManager.Player.Coins) 
        { 
			NetworkRequests.RentTruck(id); 
        } else
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }
	}

	/// <summary>
	/// Accelerates the truck request.
	/// </summary>
	public static void AccelerateTruckRequest()
	{
		foreach (Truck truck in Trucks)
		{
			if (truck.TransitDuration > 0)
			{
				//If this is the basetruck or a leased one, then skip
				if (truck.ID == 1 || truck.LeasingDuration > 0)
				{
					NetworkRequests.SkipTruckTravelTime(truck.ID);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Plays the skip sound after the truck was accelerated.
	/// </summary>
	public static void AccelerateTruckCallback()
	{
		AudioManager.PlaySound(instance.skipCooldownSound, 1);
	}

	/// <summary>
	/// Adds the customer slot.
	/// </summary>
	public static void AddQuestSlotRequest()
	{
		if (GameManager.Player.Coins >= SlotCost) { 
			AudioManager.PlaySound(instance.skipCooldownSound, 1); 
			NetworkRequests.BuyCustomerSlot(); 
		} else
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }
	}

	/// <summary>
	/// Skips the customer cooldown.
	/// </summary>
	/// <param name="quest">Quest.</param>
	public static void SkipCooldownRequest(Customer quest)
	{
		// SkipCost must have a value here; calling Value on a null SkipCost throws.
		if (GameManager.Player.Coins >= quest.SkipCost.Value)
		{
			// Once the cooldown is nearly over (one second or less), the customers are fetched
			// again instead of paying for a skip.
			if (quest.Duration > 1)
			{
				AudioManager.PlaySound(instance.skipCooldownSound, 1);
				NetworkRequests.SkipCustomerCooldown(quest.ID);
			}
			else
			{
				NetworkRequests.GetCustomers();
			}
		}
        else
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }
    }

	/// <summary>
	/// Updates the customer delivery check after serving the customer in roughly 7 seconds
	/// </summary>
	public static void UpdateCustomerDeliveryCheck()
	{
		// Example: at 60 frames per second, 7 seconds is about 420 Update calls before the trading
		// post state refreshes.
		instance.tradingPostUpdateTimer = 7;
	}

	/// <summary>
	/// Determines whether the player has enough items to complete a specific customer quest.
	/// </summary>
	/// <returns><c>true</c> if player has enough items for the specified quest; otherwise, <c>false</c>.</returns>
	/// <param name="quest">Quest.</param>
	public static bool HasEnoughItemsForQuest(Customer quest)
	{
		bool result = true;

		//Go through all items from the quest and check if the amount of an item in the iventory is big enough (or equal).
		foreach (ProductionManager.Item item in quest.Items)
		{
			// Every item in the order must exist in ProductionManager.Items, otherwise Find
			// returns null. An order with no items counts as served.
			result &= ProductionManager.Items.Find(obj => obj.ID == item.ID).Amount >= item.Amount;
		}

		return result;
	}

	/// <summary>
	/// Raises the awake event.
	/// </summary>
	private void Awake()
	{
		// The static request methods rely on this instance for sounds and coroutines, so they fail
		// before Awake has run.
		instance = this;
		Customers = new List<Customer>();
		Trucks = new List<Truck>();
	}

	/// <summary>
	/// Raises the update event.
	/// </summary>
	private void Update()
	{
		//Update Customers
		foreach (Customer customer in Customers)
		{
			if (customer.Duration > 0)
			{
				customer.Duration -= Time.deltaTime;

				// Clamped to zero so the state change fires only once per customer.
				if (customer.Duration <= 0)
				{
					customer.Duration = 0;
					BuildingTradingPost.Instance.ChangeState(Building.BuildingActionState.Production);
				}
			}
		}

		//Update Trucks
		foreach (Truck truck in Trucks)
		{
			//Reduce travel time
			if (truck.TransitDuration > 0)
			{
				truck.TransitDuration -= Time.deltaTime;

				if (truck.TransitDuration <= 0)
				{
					BuildingTradingPost.Instance.ChangeState(Building.BuildingActionState.Truck);
				}
			}

			//Reduce rent time
			if (truck.ID > 1)
				if (truck.LeasingDuration > -1)
				{
					// The base truck (ID 1) never runs out of leasing. Leased trucks count down to
					// -1 instead of 0, so the refresh comes one second after the lease ends.
					truck.LeasingDuration -= Time.deltaTime;

					if (truck.LeasingDuration <= -1)
					{
						// Trucks still on a trip or holding money are not refreshed here.
						if (truck.TransitDuration <= 0 && truck.Money <= 0)
						{
							NetworkRequests.GetTrucks();
						}
					}
				}
		}

		// Started by UpdateCustomerDeliveryCheck; it fires once when it passes zero.
		if (tradingPostUpdateTimer > 0)
		{
			tradingPostUpdateTimer -= Time.deltaTime;
			if (tradingPostUpdateTimer <= 0)
			{
				BuildingTradingPost.Instance.ChangeState(Building.BuildingActionState.Production);
			}
		}
	}
}
