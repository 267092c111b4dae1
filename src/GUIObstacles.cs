/*
 * Shows what removing an obstacle costs in tools and money, and triggers the removal on confirm.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIObstacles : GUIBase
{
    [SerializeField] private GUIItemCost itemCostMoney;
    [SerializeField] private List<GUIItemCost> itemCostTools;
    [SerializeField] private UIButton buttonRemove;

    public void Initialize(ObstacleManager.ObstacleType obstacleType)
    {
        Open();
		bool isSet = true;

		// One cost element per required tool. Extra elements are hidden. Each shows the player's
		// stock of that tool against the required amount.
		for(int i=0; i<itemCostTools.Count; i++)
		{
			if(i < obstacleType.Items.Count)
			{
				itemCostTools[i].gameObject.SetActive(true);
            	// The tool has to exist in ProductionManager.Items, because the stock is read from
            	// the match found.
            	isSet &= itemCostTools[i].Initialize("Icon_" + obstacleType.Items[i].ID, ProductionManager.Items.Find(obj => obj.ID == obstacleType.Items[i].ID).Amount, obstacleType.Items[i].Amount);
			}
			else
				itemCostTools[i].gameObject.SetActive(false);
		}
		
        isSet &= itemCostMoney.Initialize("upcoin", GameManager.Player.Money, obstacleType.MoneyCost);
        buttonRemove.isEnabled = true;
    }

    public void OnClickRemove()
    {
        // The obstacle is destroyed before the window closes.
        ObstacleManager.DestroyObstacle();
        Close();
    }
}
