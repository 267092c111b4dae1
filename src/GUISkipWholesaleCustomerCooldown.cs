/*
 * Confirms skipping the wholesale customer cooldown. It shows the manager's diamond price, sends
 * the skip request on confirm, and closes when the app resumes from pause.
 */
using UnityEngine;

public class GUISkipWholesaleCustomerCooldown : GUIBase
{
	#region ATTRIBUTES
	[SerializeField]
	private UILabel labelDiamondAmount;
	#endregion

	#region METHODS
	public void Initialize()
	{
		Open();
		labelDiamondAmount.text = WholesaleCustomerManager.SkipCooldownDiamondPrice.ToString();
	}

	public void OnClickSkipCooldown()
	{
		WholesaleCustomerManager.SkipCustomerCooldownRequest();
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
