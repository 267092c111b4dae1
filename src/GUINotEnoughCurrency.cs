/*
 * Starts the payment flow and closes this notice.
 */
using UnityEngine;

public class GUINotEnoughCurrency : GUIBase
{
	public void OnClickBuy()
	{
		PaymentManager.Initialize();
		Close();
	}
}
