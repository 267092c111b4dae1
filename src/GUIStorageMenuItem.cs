/*
 * Shows one storage grid cell, either as an item icon with its amount or as an empty placeholder.
 * The type passed to Initialize decides what a click does. For storage, it opens the page of an
 * event collecting this item if one exists, and otherwise the conversion window. For marketplace,
 * it opens the product insert window.
 */
using UnityEngine;

public class GUIStorageMenuItem : MonoBehaviour
{
	#region ATTRIBUTES
	public UIWidget DisplayEmpty;

	public UISprite Icon;

	public UILabel Text;

	private ProductionManager.Item data;

	private StorageMenuItemType storageMenuItemType;
	#endregion

	#region METHODS
	public void Initialize(ProductionManager.Item item, StorageMenuItemType storageMenuItemType)
	{
		data = item;
		this.storageMenuItemType = storageMenuItemType;
		Icon.gameObject.SetActive(true);
		Text.gameObject.SetActive(true);
		DisplayEmpty.gameObject.SetActive(false);
		Icon.spriteName = "Icon_" + data.ID;
		Text.text = data.Amount.ToString();
	}

	public void OnClickTrash()
	{
		if (storageMenuItemType == StorageMenuItemType.Storage)
		{
			if (EventManager.Events != null && EventManager.Events.Count > 0)
			{
				// The first CollectEvent whose ItemID matches the item takes priority over
				// conversion.
				EventManager.Event openEvent = EventManager.Events.Find(obj => obj is EventManager.CollectEvent && ((EventManager.CollectEvent)obj).ItemID == data.ID);

				if (openEvent != null)
				{
					EventManager.OpenEventPage(openEvent);
					return;
				}
			}

			((GUIItemConvert)GameManager.GetGUIElement(typeof(GUIItemConvert))).Initialize(data);
		}
		else if (storageMenuItemType == StorageMenuItemType.Marketplace)
		{
			((GUIMarketplaceProductInsert)GameManager.GetGUIElement(typeof(GUIMarketplaceProductInsert))).Initialize(data);
		}
	}

	/// <summary>
	/// This only switches the visuals to the empty state; the stored item and type are left
	/// untouched.
	/// </summary>
	public void InitializeEmptyField()
	{
		Icon.gameObject.SetActive(false);
		Text.gameObject.SetActive(false);
		DisplayEmpty.gameObject.SetActive(true);
	}
	#endregion

	#region HELPER
	public enum StorageMenuItemType
	{
		Storage,
		Marketplace
	}
	#endregion
}
