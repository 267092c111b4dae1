/*
 * Fills a grid with the stored items that can be listed in an empty marketplace slot. Each Open
 * adds the cells and Close destroys them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class GUIMarketplaceProductSelection : GUIBase
{
	[SerializeField] private GUIStorageMenuItem storageMenuItemPrefab;
	[SerializeField] private UIGrid itemGrid;
	[SerializeField] private UIScrollView itemScrollView;
	
	private List<GUIStorageMenuItem> storageMenuItems = new List<GUIStorageMenuItem>();

	public override void Open()
	{
		// Only runs for an empty slot. Items qualify when they are in stock, come from the silo
		// and have no EventID above zero.
		if(MarketplaceManager.ActualMarketplaceSlot != null && MarketplaceManager.ActualMarketplaceSlot.Item == null)
		{
			List<ProductionManager.Item> insertItems = ProductionManager.Items.FindAll(obj => (obj.Amount > 0 && obj.IsSilo && !(obj.EventID > 0)));
		
			// The loop creates at least 12 cells. With 5 qualifying items, 5 cells show items and
			// 7 are empty fields.
			for(int index=0; index < insertItems.Count || index<12; index++)
			{
				GUIStorageMenuItem storageMenuItem = ((GameObject)Instantiate(storageMenuItemPrefab.gameObject)).GetComponent<GUIStorageMenuItem>();
	        	storageMenuItem.transform.parent = itemGrid.transform;
	        	storageMenuItem.transform.localScale = Vector3.one;

				if(index < insertItems.Count)
					storageMenuItem.Initialize(insertItems[index], GUIStorageMenuItem.StorageMenuItemType.Marketplace);
				else
					storageMenuItem.InitializeEmptyField();
	        	storageMenuItems.Add(storageMenuItem);
			}
			base.Open();
			// Repositioning is deferred until the new cells exist in the grid.
			StartCoroutine(ResetScrollViewPositionCoroutine());
		}
	}

    /// <summary>
    /// Destroys every cell so the next Open starts from an empty grid.
    /// </summary>
    public override void Close()
    {
		if(storageMenuItems != null)
		{
	        storageMenuItems.ForEach(obj => Destroy(obj.gameObject));
	        storageMenuItems.Clear();
		}
	    
        base.Close();
    }
	
	/// <summary>
	/// Waits one frame for the new children, then flags the grid to reposition. The scroll view is
	/// reset two frames later, once the grid has laid them out.
	/// </summary>
	private IEnumerator ResetScrollViewPositionCoroutine()
	{
		yield return null;
		itemGrid.repositionNow = true;
		yield return null;
		yield return null;
		itemScrollView.ResetPosition();
	}
}
