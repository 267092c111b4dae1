/*
 * One cost slot that shows an icon, a have/need count and a valid or invalid marker and color. It
 * returns whether the amount covers the cost.
 */
using UnityEngine;

public class GUIItemCost : MonoBehaviour
{
	[SerializeField] private UISprite spriteIcon;
	[SerializeField] private UISprite spriteValid;
	[SerializeField] private UISprite spriteInvalid;
	[SerializeField] private UILabel labelCost;
	[SerializeField] private Color colorValid;
	[SerializeField] private Color colorInvalid;
	
	public bool Initialize(string iconName, int amount, int cost)
	{
		spriteIcon.spriteName = iconName;
		
		if(amount >= cost)
		{
			spriteValid.gameObject.SetActive(true);
			spriteInvalid.gameObject.SetActive(false);
			labelCost.color = colorValid;
			// When the cost is covered, the label shows cost/cost, not the real amount. For
			// example, 12 owned against a cost of 5 shows 5/5, while 3 owned shows 3/5.
			labelCost.text = cost + "/" + cost;
			
			return true;
		}
		else
		{
			spriteValid.gameObject.SetActive(false);
			spriteInvalid.gameObject.SetActive(true);
			labelCost.color = colorInvalid;
			labelCost.text = amount + "/" + cost;
			return false;
		}
	}
}
