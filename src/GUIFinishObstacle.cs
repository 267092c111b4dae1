/*
 * Popup offering to finish an obstacle for diamonds, with description text chosen by whether it is
 * a ruin.
 */
using UnityEngine;

public class GUIFinishObstacle : GUIBase
{
	[SerializeField] private UILabel labelDiamondAmount;
	[SerializeField] private UILabel labelDescription;
	
	private int cost{ get; set; }
	
	public void Initialize(int costDiamonds, bool isRuin)
	{
		Open();
		cost = costDiamonds;
		labelDiamondAmount.text = costDiamonds.ToString();
		labelDescription.text = TranslationManager.GetTranslation(isRuin ? "popup_finishObstacle_descRuin" : "popup_finishObstacle_desc");
	}
	
	public void OnClickAccelerate()
	{
		// Compares the player's coins with the stored cost. When the player has too few, the
		// not-enough-currency window opens and this popup stays open.
		if(GameManager.Player.Coins >= cost)
		{
			ObstacleManager.InstantFinishObstacle();
			Close();
			return;
		}
		else
		{
			GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
		}		
	}
}
