/*
 * One task slot in the task list, hidden from Awake until Initialize is called. A ready task shows
 * a progress bar, and a task on cooldown shows a countdown that Update refreshes every frame. A
 * click opens the task menu or the skip-cooldown request, using the same StartTime test, and
 * ChangeState marks the selected slot.
 */
using UnityEngine;

public class GUITaskElement : MonoBehaviour
{
    [SerializeField]
    private UISprite spriteIcon;

    [SerializeField]
    private UISimpleBar progressBar;

    [SerializeField]
    private UILabel labelDesc;

    [SerializeField]
    private UIImageButton button;

    [SerializeField]
    private ParticleSystem particle;

    /// <summary>
    /// This is the task object kept for Update and the click handler.
    /// </summary>
    public TaskManager.Task Data { get; private set; }

    private void Awake()
    {
        gameObject.SetActive(false);
    }

    public void Initialize(TaskManager.Task task)
    {
        gameObject.SetActive(true);

        Data = task;
        // StartTime above zero means the task is on cooldown: the bar is switched off and a
        // countdown is shown in its place; a ready task shows its bar and no countdown.
        if (Data.StartTime <= 0)
        {
            progressBar.enabled = true;
            progressBar.MaxValue = task.GoalAmount;
            // Progress is capped at the goal: 15 of 10 shows as 10 of 10.
            progressBar.CurrentValue = task.CurrentAmount > task.GoalAmount ? task.GoalAmount : task.CurrentAmount;
            labelDesc.text = string.Empty;
        }
        else
        {
            progressBar.MaxValue = 0;
            progressBar.CurrentValue = 0;
            progressBar.enabled = false;
            // StartTime is cut to whole seconds for display.
            labelDesc.text = TimeAddon.ConvertSecondsToTimeString((int)Data.StartTime, TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false);
        }

        spriteIcon.spriteName = "Character_small_" + task.CharacterID;
    }

    public void OnClickOpen()
    {
        // Uses the same StartTime rule as Initialize to choose between the task menu and the
        // skip-cooldown request.
        if (Data.StartTime <= 0)
        {
            TaskManager.InitializeMenuRequest(Data);
        }
        else
        {
            TaskManager.InitializeSkipCooldownMenuRequest(Data);
        }
    }

    public void ChangeState(bool select)
    {
        // A selected slot is disabled, grown to 1.25 times its size and given a particle.
        button.isEnabled = !select;
        particle.gameObject.SetActive(select);

        if (select)
        {
            transform.localScale = Vector3.one * 1.25f;
        }
        else
        {
            transform.localScale = Vector3.one;
        }
    }

    private void Update()
    {
        if (Data != null)
        {
            // When StartTime drops to zero the label keeps its last text; the progress bar returns
            // only through another Initialize.
            if (Data.StartTime > 0)
            {
                labelDesc.text = TimeAddon.ConvertSecondsToTimeString((int)Data.StartTime, TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false);
            }
        }
    }
}
