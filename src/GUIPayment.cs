/*
 * After opening, gives each payment item its position in the list as its index.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIPayment : GUIBase
{
	[SerializeField] private List<GUIPaymentItem> paymentItemList = new List<GUIPaymentItem>();
	
	public override void Open()
	{
		base.Open();
        for(int i=0; i< paymentItemList.Count; i++)
		{
			paymentItemList[i].Initialize(i);
		}
	}
}
