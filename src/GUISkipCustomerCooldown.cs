/*
 * Asks the player to confirm skipping a trading customer's cooldown for diamonds. Initialize
 * stores the customer and shows its SkipCost, and confirming sends
 * TradingManager.SkipCooldownRequest for that customer and closes. The popup also closes whenever
 * the app resumes from pause.
 */
using UnityEngine;

public class GUISkipCustomerCooldown : GUIBase
{
	#region ATTRIBUTES
	[SerializeField]
	private UILabel labelDiamondAmount;
	#endregion

	#region PROPERTIES
	private TradingManager.Customer data
	{
		get;
		set;
	}
	#endregion

	#region METHODS
	public void Initialize(TradingManager.Customer quest)
	{
		data = quest;
		Open();
		labelDiamondAmount.text = quest.SkipCost.Value.ToString();
	}

	public void OnClickAddQuestSlot()
	{
		TradingManager.SkipCooldownRequest(data);
		Close();
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus == false)
		{
			Close();
		}
	}
	#endregion
}
