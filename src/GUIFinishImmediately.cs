/*
 * Popup for paying diamonds to finish either a production or a tree decoration at once. Each
 * Initialize overload opens the popup, stores the cost and one target, and clears the other
 * target. OnClickFinish sends the request to DecorationManager when a decoration is set and to
 * ProductionManager otherwise, then closes.
 */
using UnityEngine;

public class GUIFinishImmediately : GUIBase
{
	[SerializeField] private UILabel labelHeader;
	[SerializeField] private UISprite spriteProductIcon;
	[SerializeField] private UILabel labelDiamondAmount;
	
	private int diamondCost;
	private ProductionManager.Production production;
	private DecorationManager.TreeDecoration treeDecoration;

	public void Initialize(int diamondCost, ProductionManager.Production production = null)
	{
		Open();
		
		this.diamondCost = diamondCost;
		this.production = production;
		this.treeDecoration = null;
		spriteProductIcon.spriteName = production != null ? "Icon_" + production.ItemID : string.Empty;
		labelDiamondAmount.text = diamondCost.ToString();
	}
	
	public void Initialize(int diamondCost, DecorationManager.TreeDecoration treeDecoration)
	{
		Open();
		
		this.diamondCost = diamondCost;
		this.treeDecoration = treeDecoration;
		this.production = null;
		spriteProductIcon.spriteName = treeDecoration != null ? "Icon_" + treeDecoration.ItemID : string.Empty;
		labelDiamondAmount.text = diamondCost.ToString();
	}
	
	public void OnClickFinish()
	{
		if(treeDecoration != null)
		{
			DecorationManager.InstantFinishProductionRequest(diamondCost, treeDecoration);
		}
		else
		{
			ProductionManager.InstantFinishProductionRequest(diamondCost, production);
		}
		
		Close();
	}
	
	/// <summary>
	/// Unity calls this with false when the application resumes, and the popup is closed then.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if(!pauseStatus)
		{
			Close();
		}
	}
}
