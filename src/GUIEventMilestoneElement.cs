/*
 * Shows one milestone marker as reached or not reached by comparing the collected amount with the
 * milestone amount. When clicked, it opens the reward info panel for its event and milestone.
 */
using UnityEngine;

public class GUIEventMilestoneElement : MonoBehaviour
{
	[SerializeField]
	private GameObject milestoneReachedObject;

	[SerializeField]
	private GameObject milestoneNotReachedObject;

	[SerializeField]
	private UILabel labelAmount;

	private EventManager.CollectEvent collectEvent;

	public EventManager.CollectEventMilestone CollectEventMilestone
	{
		get;
		private set;
	}

	public void Initialize(EventManager.CollectEvent collectEvent, EventManager.CollectEventMilestone collectEventMilestone)
	{
		this.labelAmount.text = collectEventMilestone.Amount.ToString();
		this.collectEvent = collectEvent;
		this.CollectEventMilestone = collectEventMilestone;
		// Reached includes equality: 50 collected reaches a milestone of 50.
		bool flag = collectEvent.AmountCollected >= collectEventMilestone.Amount;
		this.milestoneReachedObject.SetActive(flag);
		this.milestoneNotReachedObject.SetActive(!flag);
	}

	public void OnClickInfo()
	{
		(GameManager.GetGUIElement(typeof(GUIEventHalloweenRewardInfo)) as GUIEventHalloweenRewardInfo).Initialize(this.collectEvent, this.CollectEventMilestone);
	}
}
