/*
 * Popup whose button closes it and then starts the payment manager.
 */
using UnityEngine;

public class GUIFirstPayment : GUIBase
{
	public void OnClickBuyDiamonds()
	{
		Close();
		PaymentManager.Initialize();
	}
}
