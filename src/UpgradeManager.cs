/*
 * Holds the upgrade offers per building, which SetValues loads from outside, and shows the
 * selected building's offer in the upgrade menu. An upgrade is a request/callback pair: the
 * callback sets the new level, plays particles and sound, and refreshes either the stock menu or
 * the ring menu. The list SetValues overload must run before the others, because upgrades starts
 * out null.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeManager : MonoBehaviour
{
	[System.Serializable]
	public class Upgrade
	{
		public int BuildingID;
		public int Money;
		public int Coins;
		public List<ProductionManager.Item> Items;
		public int? NewCapacity;
	}

	[SerializeField] private GameObject upgradeParticle;
	[SerializeField] private AudioClip upgradeSound;

	private static UpgradeManager instance;
	private List<Upgrade> upgrades;

	void Awake()
	{
		instance = this;
	}

	public static void SetValues(List<Upgrade> upgrades)
	{
		instance.upgrades = upgrades;
	}

	/// <summary>
	/// Replaces the entry with the same BuildingID, or appends one if there is none, so IDs stay
	/// unique as long as the loaded list had unique IDs.
	/// </summary>
	public static void SetValues(Upgrade upgrade)
	{
		int index = instance.upgrades.FindIndex(obj => (obj.BuildingID == upgrade.BuildingID));

		if (index >= 0 && index < instance.upgrades.Count)
		{
			instance.upgrades[index] = upgrade;
		}
		else
		{
			instance.upgrades.Add(upgrade);
		}
	}

	public static void RemoveUpgrade(int buildingID)
	{
		int index = instance.upgrades.FindIndex(obj => (obj.BuildingID == buildingID));

		if (index >= 0)
		{
			instance.upgrades.RemoveAt(index);
		}
	}

	public static Upgrade GetUpgrade(int buildingID)
	{
		// Returns null when no offer exists for the building.
		return instance.upgrades.Find(obj => (obj.BuildingID == buildingID));
	}

	public static void InitializeMenu()
	{
		if (GameManager.SelectedBuilding != null)
		{
			// No menu opens when the selected building has no offer.
			Upgrade upgrade = GetUpgrade(GameManager.SelectedBuilding.Data.ID.Value);

			if (upgrade != null)
			{
				(GameManager.GetGUIElement(typeof(GUIUpgradeMenu)) as GUIUpgradeMenu).Initialize(upgrade, GameManager.SelectedBuilding.Data);
			}
		}
	}

	public static void UpgradeBuildingRequest()
	{
		NetworkRequests.UpgradeBuilding(GameManager.SelectedBuilding.Data.ID.Value);
	}

	public static void UpgradeBuildingCallback(int buildingID, int level, int? newCapacity = null)
	{
		Building bld = BuildingManager.Buildings.Find(obj => (obj.Data.ID.Value == buildingID));

		if (bld != null)
		{
			bld.Data.Level = level;
			Instantiate(instance.upgradeParticle, bld.transform.position, instance.upgradeParticle.transform.rotation);
		}

		AudioManager.PlaySound(instance.upgradeSound, 1f);

		// A new capacity is treated as a storage upgrade, so the building is cast to
		// BuildingStorage to decide between silo stock and other stock.
		if (newCapacity != null)
		{
			ProductionManager.SetStock(newCapacity.Value, (bld as BuildingStorage).IsSilo);
			ProductionManager.InitializeStockMenu((bld as BuildingStorage).IsSilo);
		}
		else
		{
			ProductionManager.InitializeRingMenu();
		}
	}
}
