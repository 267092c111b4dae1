/*
 * Shows an item icon with either a count or free text, set through one of three Initialize
 * overloads.
 */
using UnityEngine;

public class GUIItemCount : MonoBehaviour
{
	[SerializeField] private UISprite spriteIcon;
	[SerializeField] private UILabel labelCount;
		
	public void Initialize(ProductionManager.Item item)
	{
		// A null item hides the count but keeps the previous icon.
		if(item != null)
		{
			spriteIcon.spriteName = "Icon_" + item.ID;
			labelCount.gameObject.SetActive(true);
			labelCount.text = item.Amount.ToString();
		}
		else
		{
			labelCount.gameObject.SetActive(false);
		}
	}
	
	public void Initialize(string iconName, int? itemAmount = null)
	{
		// A null or empty icon name keeps the current sprite.
		if(!string.IsNullOrEmpty(iconName))
		{
			spriteIcon.spriteName = iconName;
		}
		
		// Without an amount, the count label is hidden.
		if(itemAmount.HasValue)
		{
			labelCount.gameObject.SetActive(true);
			labelCount.text = itemAmount.Value.ToString();
		}
		else
		{
			labelCount.gameObject.SetActive(false);
		}
	}
	
	public void Initialize(string iconName, string text)
	{
		if(!string.IsNullOrEmpty(iconName))
		{
			spriteIcon.spriteName = iconName;
		}
		
		// Sets only the text, leaving the label's active state unchanged, so a label hidden
		// earlier stays hidden.
		labelCount.text = text;
	}
}
