/*
 * Confirmation popup that shows the cost of finishing all visits at once and sends that request on
 * confirm.
 */
using UnityEngine;

public class GUIFinishAllVisits : GUIBase
{
	[SerializeField] private UILabel labelCost;
	
	public override void Open ()
	{
		base.Open ();
		labelCost.text = RelationsManager.FinishAllVisitsCost.ToString();
	}
	
	public void OnClickConfirm()
	{
		RelationsManager.FinishAllVisitsRequest();
		Close ();
	}
}
