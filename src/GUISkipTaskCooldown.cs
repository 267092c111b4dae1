/*
 * Offers to finish a task's running timer early for a coin cost that the caller supplies.
 * Initialize only fills the labels and stores the task and cost; it does not open the window.
 * Close also calls TaskManager.CloseTaskWindow, and the window closes when the app resumes from
 * pause.
 */
using UnityEngine;

public class GUISkipTaskCooldown : GUIBase
{
	#region ATTRIBUTES
	[SerializeField]
	private UILabel labelCost;

	[SerializeField]
	private UILabel labelTimer;
	#endregion

	#region PROPERTIES
	private TaskManager.Task data
	{
		get;
		set;
	}

	private int cost
	{
		get;
		set;
	}
	#endregion

	#region METHODS
	public void Initialize(TaskManager.Task task, int cost)
	{
		labelCost.text = cost.ToString();
		// StartTime is truncated to whole seconds and shown as hours, minutes and seconds.
		labelTimer.text = ((int)task.StartTime).ConvertSecondsToTimeString(TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false);
		data = task;
		this.cost = cost;
	}

	public void OnClickFinish()
	{
		if (GameManager.Player.Coins >= cost)
		{
			// The skip request is sent only when more than one second remains; otherwise a warning
			// popup appears. The window closes in either case. If coins are short, the currency
			// popup opens and this window stays open.
			if (data.StartTime > 1.0f)
			{
				TaskManager.SkipTaskCooldownRequest(data);
			}
			else
			{
				PopupManager.NewPopup(TranslationManager.GetTranslation("warning_timerBelowZero"),
					TranslationManager.GetTranslation("Okay"));
			}
				
			OnClickClose();
		}
		else
		{
			GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
		}
	}

	public void OnClickClose()
	{
		GameManager.CloseOpenWindow();
	}

	public override void Close()
	{
		TaskManager.CloseTaskWindow();
		base.Close();
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus == false)
		{
			OnClickClose();
		}
	}
	#endregion
}
