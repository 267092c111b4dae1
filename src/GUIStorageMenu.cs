/*
 * Shows the selected BuildingStorage as a grid of item cells, padded with empty cells to at least
 * 12, plus a capacity bar. The header and tools button differ for silos. Cells are rebuilt on
 * every Initialize and destroyed on Close. The window closes immediately if the selected building
 * is not a storage.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIStorageMenu : GUIBase
{
	#region ATTRIBUTES
	public GUIStorageMenuItem StorageMenuItemPrefab;
	public UISimpleBar ProgressBarCapacity;
	public UIGrid ItemGrid;

	[SerializeField]
	private Color colorProgressBarValid;

	[SerializeField]
	private UILabel labelHeader;

	[SerializeField]
	private UIButton buttonBuyTools;

	[SerializeField]
	private GUIUpgradeButton buttonUpgrade;

	private readonly List<GUIStorageMenuItem> storageMenuItems = new List<GUIStorageMenuItem>();
	#endregion

	#region METHODS
	public void Initialize(List<ProductionManager.Item> items, int capacity)
	{
		if (GameManager.SelectedBuilding == null || !(GameManager.SelectedBuilding is BuildingStorage))
		{
			OnClickClose();
			return;
		}

		labelHeader.text = TranslationManager.GetTranslation(((BuildingStorage)GameManager.SelectedBuilding).IsSilo ? "storage_head_silo" : "storage_head");
		buttonBuyTools.gameObject.SetActive(!((BuildingStorage)GameManager.SelectedBuilding).IsSilo);
		buttonUpgrade.CheckAvailability();
		DestroyElements();
		int amount = 0;

		// The loop runs max(items.Count, 12) times. For example, 5 items give 5 filled cells and 7
		// empty ones, while 15 items give 15 cells.
		for (int i = 0; i < items.Count || i < 12; i++)
		{
			GUIStorageMenuItem item = ((GameObject)Instantiate(StorageMenuItemPrefab.gameObject)).GetComponent<GUIStorageMenuItem>();
			item.transform.parent = ItemGrid.transform;
			item.transform.localScale = Vector3.one;

			if (i < items.Count)
			{
				item.Initialize(items[i], GUIStorageMenuItem.StorageMenuItemType.Storage);
				// The bar value is the sum of item amounts, not the number of cells.
				amount += items[i].Amount;
			}
			else
			{
				item.InitializeEmptyField();
			}

			storageMenuItems.Add(item);
		}

		ItemGrid.repositionNow = true;
		ProgressBarCapacity.MaxValue = capacity;
		ProgressBarCapacity.CurrentValue = amount;

		// At or above capacity the warning tween plays. Below capacity the tween is stopped and
		// the normal colour is restored. For example, capacity 100 with amount 100 plays the
		// tween.
		if (capacity > amount)
		{
			ProgressBarCapacity.Bar.GetComponent<TweenColor>().enabled = false;
			ProgressBarCapacity.Bar.color = colorProgressBarValid;
		}
		else
		{
			ProgressBarCapacity.Bar.GetComponent<TweenColor>().PlayForward();
		}
	}

	public override void Close()
	{
		DestroyElements();
		base.Close();
	}

	private void DestroyElements()
	{
		// Cells are removed from the front until the list is empty, and each cell's GameObject is
		// destroyed.
		while (storageMenuItems.Count > 0)
		{
			Destroy(storageMenuItems[0].gameObject);
			storageMenuItems.RemoveAt(0);
		}
	}

	public void OnClickBuyTools()
	{
		OnClickClose();
		// The tab is set before ShopManager.Initialize, so the shop opens on Tools.
		ShopManager.ActualShopTab = ShopManager.ShopTab.Tools;
		ShopManager.Initialize();
	}

	public void OnClickClose()
	{
		GameManager.CloseOpenWindow();
	}
	#endregion
}
