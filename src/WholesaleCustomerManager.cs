/*
 * Tracks the current wholesale customer order, shown in the scene as a ship, and moves the ship
 * through arriving, anchoring and leaving. Requests go out through NetworkRequests, and the
 * matching *Callback methods apply the server's answer to the ship, the sounds and the windows.
 * Update counts StartTime and EndTime down each frame. The order fields are static, while the ship
 * and the audio clips live on the one instance set in Awake, so Awake must run before any static
 * method is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WholesaleCustomerManager : MonoBehaviour
{
	static WholesaleCustomerManager instance;

	//Ship
	[SerializeField] Ship ship;

	//Audio
	[SerializeField] AudioClip soundReward;
	[SerializeField] AudioClip soundSkipCooldown;

	public static List<ProductionManager.Item> RequestedItems { get; private set; }
	public static int RewardValue { get; private set; }
	public static float StartTime { get; private set; }
	public static float EndTime { get; private set; }
	public static float RewardValueExchangeRatio { get; private set; }
	public static int SkipCooldownDiamondPrice { get; private set; }

	public static void Initialize(List<ProductionManager.Item> requestedItems, int rewardValue, float startTime, float endTime, float rewardValueExchangeRatio)
	{
		RequestedItems = requestedItems;
		RewardValue = rewardValue;
		StartTime = startTime;
		EndTime = endTime;
		RewardValueExchangeRatio = rewardValueExchangeRatio;

		// A start time of zero or less means the customer is already here, so the ship anchors.
		// Otherwise the ship stays home until Update counts StartTime down to zero.
		if (startTime <= 0)
			instance.ship.Anchor();
		else
			instance.ship.AtHome();

		if (GameManager.ActualGameState == GameManager.GameState.WholesaleCustomer)
			OpenOverviewWindow();
	}

	public static void OpenOverviewWindow()
	{
		instance.StartCoroutine(OpenOverviewWindowCoroutine());
	}

	static IEnumerator OpenOverviewWindowCoroutine()
	{
		if (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress)
		{
			GameManager.ShowWaitForNetworkScreen(true);
			while (NetworkManager.RequestInProgress || NetworkRequests.RequestBatchInProgress)
				yield return null;
			// After the network requests finish, it waits one more frame before hiding the wait
			// screen and opening the menu.
			yield return null;
			GameManager.ShowWaitForNetworkScreen(false);
		}

		GameManager.OpenWholesaleCustomerMenu();
	}

	public static void ServeCustomerRequest(int experienceAmount)
	{
		var agricultureItem = RequestedItems.Find(ProductionManager.IsLastAgricultureItem);
		// If a requested item matches IsLastAgricultureItem, the GUILastItem window opens instead
		// of serving the order. The building passed to it is the first field with fewer than four
		// productions and may be null.
		if (agricultureItem != null)
		{
			var agricultureBuilding = BuildingManager.Buildings.Find(obj => obj is BuildingField && ProductionManager.Productions.FindAll(obj2 => obj2.BuildingID == obj.Data.ID).Count < 4);
			((GUILastItem)GameManager.GetGUIElement(typeof(GUILastItem))).Initialize(agricultureItem, agricultureBuilding);
		}
		else
			NetworkRequests.ServeWholesaleCustomer(experienceAmount);
	}

	public static void ServeCustomerCallback()
	{
		AudioManager.PlaySound(instance.soundReward);
		instance.ship.Leave(true);
	}

	public static void DismissCustomerRequest()
	{
		NetworkRequests.DismissWholesaleCustomer();
	}

	public static void DismissCustomerCallback()
	{
		instance.ship.Leave(false);
	}

	public static void SkipCustomerCooldownRequest()
	{
		if (GameManager.Player.Coins >= SkipCooldownDiamondPrice)
			NetworkRequests.SkipWholesaleCustomerCooldown();
		else
			GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
	}

	public static void SkipCustomerCooldownCallback()
	{
		AudioManager.PlaySound(instance.soundSkipCooldown);
		instance.ship.Arrive();
	}

	public static void OpenSkipCustomerCooldownWindowRequest()
	{
		NetworkRequests.GetSkipWholesaleCustomerCooldownPrice();
	}

	public static void OpenSkipCustomerCooldownWindowCallback(int diamondPrice)
	{
		SkipCooldownDiamondPrice = diamondPrice;

		((GUISkipWholesaleCustomerCooldown)GameManager.GetGUIElement(typeof(GUISkipWholesaleCustomerCooldown))).Initialize();
	}

	void Update()
	{
		if (StartTime > 0)
		{
			StartTime -= Time.deltaTime;
			if (StartTime <= 0)
			{
				instance.ship.Arrive();

				if (GameManager.ActualGameState == GameManager.GameState.WholesaleCustomer)
					OpenOverviewWindow();
			}
		}

		// Since -1 is the idle value, the leave timer runs one second past zero: with EndTime 2.5,
		// the ship leaves and a new customer is fetched 3.5 seconds later.
		if (EndTime > -1)
		{
			EndTime -= Time.deltaTime;
			if (EndTime <= -1)
			{
				instance.ship.Leave(false);
				NetworkRequests.GetWholesaleCustomer();
			}
		}
	}

	void Awake()
	{
		instance = this;
		StartTime = -1;
		EndTime = -1;
	}
}
