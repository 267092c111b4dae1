/*
 * Opens a reward popup that lists one row each for money and experience when above zero, then one
 * row per reward item. Each row is a clone of a prefab placed under a grid. The grid is then asked
 * to reposition, and the scroll view is reset one frame later.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class GUIFinishAllVisitsReward : GUIBase
{
	[SerializeField] private GUIItemCount itemDisplayPrefab;
	[SerializeField] private UIGrid table;
	[SerializeField] private UIScrollView scrollView;
	
	/// <summary>
	/// Holds every row Initialize creates, across calls, until Close empties it.
	/// </summary>
	private List<GUIItemCount> itemDisplays = new List<GUIItemCount>();
	
	public void Initialize(int moneyReward, int experienceReward, List<ProductionManager.Item> itemRewards)
	{
		Open();
		
		if(moneyReward > 0)
		{
			// Instantiate returns a plain Object, so the clone is cast to GameObject before its
			// GUIItemCount component is read.
			GUIItemCount itemDisplay = ((GameObject)Instantiate(itemDisplayPrefab.gameObject)).GetComponent<GUIItemCount>();
			itemDisplay.Initialize("upcoin", moneyReward + " " + TranslationManager.GetTranslation("money"));
			itemDisplay.transform.parent = table.transform;
			// Setting transform.parent keeps the world scale, so the local scale is reset to one
			// to match the grid's scale.
			itemDisplay.transform.localScale = Vector3.one;
			itemDisplays.Add(itemDisplay);	
		}
		if(experienceReward > 0)
		{
			GUIItemCount itemDisplay = ((GameObject)Instantiate(itemDisplayPrefab.gameObject)).GetComponent<GUIItemCount>();
			itemDisplay.Initialize("Level", experienceReward + " " + TranslationManager.GetTranslation("experience"));
			itemDisplay.transform.parent = table.transform;
			itemDisplay.transform.localScale = Vector3.one;
			itemDisplays.Add(itemDisplay);	
		}
		
		// A null item list is allowed and adds no item rows.
		if(itemRewards != null)
		{
			foreach(ProductionManager.Item itemReward in itemRewards)
			{
				GUIItemCount itemDisplay = ((GameObject)Instantiate(itemDisplayPrefab.gameObject)).GetComponent<GUIItemCount>();
				// The item's name key comes from ProductionManager.GetItemName and is then
				// translated, giving text such as the amount followed by the translated name.
				itemDisplay.Initialize("Icon_" + itemReward.ID, itemReward.Amount + " " + TranslationManager.GetTranslation(ProductionManager.GetItemName(itemReward.ID)));
				itemDisplay.transform.parent = table.transform;
				itemDisplay.transform.localScale = Vector3.one;
				itemDisplays.Add(itemDisplay);	
			}	
		}
		
		table.repositionNow = true;
		StartCoroutine(ResetScrollviewCoroutine());
	}
	
	public override void Close ()
	{
		// Rows are destroyed before base Close and the list cleared, so the next opening starts empty.
		itemDisplays.ForEach(obj => Destroy(obj.gameObject));
		itemDisplays.Clear();
		base.Close ();
	}
	
	IEnumerator ResetScrollviewCoroutine()
	{
		// Waits one frame so the grid's repositioning can take effect before the scroll view
		// returns to its start.
		yield return null;
		scrollView.ResetPosition();
	}
}
