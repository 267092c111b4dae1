/*
 * Moves a task character along the farm's path points with a timed state machine. Update counts
 * the timer down, turns toward ActualOccupiedTransform and walks forward at speed; when the timer
 * runs out, SetNewAction picks the next target and timer. A new arrival goes GoToFarm, Enter,
 * EnterFinished, then wanders in Move. WalkAway switches to Cheer or Sad, after which the
 * character leaves by the exit path or straight back to the start and is removed from
 * TaskManager.Characters.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingCharacter : Building
{
    public int ID { get; private set; }
    [SerializeField]
    private float normalSpeed;
    [SerializeField]
    private float sadSpeed;
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private AnimationClip animationSad;

    public Transform ActualOccupiedTransform { get; set; }

    private float timer { get; set; }
    private Transform trans { get; set; }
    private float speed { get; set; }
    private MovementState movementState { get; set; }
    /// <summary>
    /// Holds the state SetNewAction stored at its end. WalkAway does not touch it, so Cheer and Sad
    /// read the step that was queued when the walk-away began.
    /// </summary>
    private MovementState lastMovementState { get; set; }

    private enum MovementState { GoToFarm, GoToExit, Cheer, LeaveFarm, Enter, Exit, EnterFinished, Remove, Move, Sad }

    private void Awake()
    {
        movementState = MovementState.GoToFarm;
        trans = transform;
        timer = 0;
        speed = 0;
    }

    /// <summary>
    /// Uses its own overload rather than Building.Initialize, so no building data, footprint
    /// position or collider is set here.
    /// </summary>
    public void Initialize(int id, bool alreadyInFarm)
    {
        ID = id;
        IsEnabled = true;

        gameObject.layer = LayerMask.NameToLayer("Building");

        SetButtons();

        // A character already on the farm starts at a random wander point in Move; others start at
        // PathStart and walk in. The timer from Awake is 0, so the first Update chooses the first
        // action.
        if (alreadyInFarm)
        {
            movementState = MovementState.Move;
            trans.position = BuildingMain.Instance.PathRandomPoints[Random.Range(0, BuildingMain.Instance.PathRandomPoints.Count)].position;
        }
        else
        {
            movementState = MovementState.GoToFarm;
            trans.position = BuildingMain.Instance.PathStart.position;
        }
    }

    public override void ChangeState(BuildingActionState buildingState)
    {
        if (buildingState == BuildingActionState.Task) SetButtons();
    }

    public void WalkAway(bool taskCompleted)
    {
        movementState = taskCompleted ? MovementState.Cheer : MovementState.Sad;
        // A zero timer makes the next Update act on Cheer or Sad at once. IsEnabled false blocks
        // further clicks.
        timer = 0;
        IsEnabled = false;
        if (finishedDisplay) ObjectInfoDisplayManager.DestroyDisplay(finishedDisplay);
    }

    private void SetButtons()
    {
        TaskManager.Task task = TaskManager.Tasks.Find(obj => obj.ID == ID);
        if (task != null)
        {
            // If no task has this ID, the display is left as it is.
            SetFinishedDisplay(task.CurrentAmount >= task.GoalAmount);
        }
    }

    private void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0) SetNewAction();

        // Turns toward the target by a slerp of 4×deltaTime per frame until within 0.1 units.
        // Movement is always along the character's forward axis, so reaching the target depends on
        // having turned toward it.
        if (ActualOccupiedTransform != null && Vector3.Distance(trans.position, ActualOccupiedTransform.position) > 0.1f)
        {
            Quaternion targetQuat = Quaternion.LookRotation(ActualOccupiedTransform.position - trans.position);
            if (Quaternion.Angle(trans.rotation, targetQuat) > 0.1f) trans.rotation = Quaternion.Slerp(trans.rotation, targetQuat, Time.deltaTime * 4);
        }

        trans.Translate(Vector3.forward * speed * Time.deltaTime);
        animator.SetFloat("MoveSpeed", speed);
    }

    private void SetNewAction()
    {
        switch (movementState)
        {
            case MovementState.Move:
                // rand is 1–10. Values 1–4 (40%) play IdleSpecial1–4 and wait 5–10 s, 5–7 (30%)
                // stand for 2.5–7.5 s, and 8–10 (30%) walk to another point.
                int rand = Random.Range(1, 11);
                if (rand <= 4)
                {
                    animator.SetTrigger("IdleSpecial" + rand);
                    speed = 0.0001f;
                    timer = 5 + Random.value * 5;
                }
                else if (rand <= 7)
                {
                    speed = 0.0001f;
                    timer = 2.5f + Random.value * 5;
                }
                else
                {
                    Transform pathPoint;

                    // Redraws until no character in TaskManager.Characters holds the point, so two
                    // characters never head for the same spot.
                    do
                    {
                        int index = Random.Range(0, BuildingMain.Instance.PathRandomPoints.Count);
                        pathPoint = BuildingMain.Instance.PathRandomPoints[index];
                    } while (TaskManager.Characters.Exists(obj => obj.ActualOccupiedTransform == pathPoint));
                    ActualOccupiedTransform = pathPoint;

                    speed = normalSpeed;
                    // Timer is travel time: 3 units at normalSpeed 1.5 gives 2 s.
                    timer = Vector3.Distance(trans.position, ActualOccupiedTransform.position) / speed;
                }
                break;
            case MovementState.Cheer:
                animator.SetTrigger("Cheer");
                speed = 0.0001f;
                timer = 2.5f;

                // GoToFarm or Enter means the character had not yet reached PathEntry2, so it
                // turns straight back to PathStart. Otherwise it leaves through the exit door
                // path.
                movementState = lastMovementState == MovementState.GoToFarm || lastMovementState == MovementState.Enter ? MovementState.LeaveFarm : MovementState.GoToExit;
                break;
            case MovementState.Sad:
                animator.SetBool("Sad", true);
                speed = 0.0001f;
                // Waits the full length of the sad clip before moving. The Sad bool stays set,
                // which selects sadSpeed for the remaining exit legs.
                timer = animationSad.length;

                movementState = lastMovementState == MovementState.GoToFarm || lastMovementState == MovementState.Enter ? MovementState.LeaveFarm : MovementState.GoToExit;
                break;
            case MovementState.GoToFarm:
                ActualOccupiedTransform = BuildingMain.Instance.PathEntry1;
                speed = normalSpeed;
                timer = Vector3.Distance(trans.position, ActualOccupiedTransform.position) / speed;

                movementState = MovementState.Enter;
                break;
            case MovementState.Enter:
                // Opens the entry door while the character walks from PathEntry1 to PathEntry2.
                BuildingMain.Instance.Animator.SetTrigger("DoorEntryOpen");

                ActualOccupiedTransform = BuildingMain.Instance.PathEntry2;
                speed = normalSpeed;
                timer = Vector3.Distance(trans.position, ActualOccupiedTransform.position) / speed;

                movementState = MovementState.EnterFinished;
                break;
            case MovementState.EnterFinished:
                // No timer is set, so it stays at or below zero and the next frame's Update runs
                // Move straight away.
                movementState = MovementState.Move;
                BuildingMain.Instance.Animator.SetTrigger("DoorEntryClose");
                break;
            case MovementState.GoToExit:
                ActualOccupiedTransform = BuildingMain.Instance.PathExit1;
                speed = animator.GetBool("Sad") ? sadSpeed : normalSpeed;
                timer = Vector3.Distance(trans.position, ActualOccupiedTransform.position) / speed;

                movementState = MovementState.Exit;
                break;
            case MovementState.Exit:
                BuildingMain.Instance.Animator.SetTrigger("DoorExitOpen");

                ActualOccupiedTransform = BuildingMain.Instance.PathExit2;
                speed = animator.GetBool("Sad") ? sadSpeed : normalSpeed;
                timer = Vector3.Distance(trans.position, ActualOccupiedTransform.position) / speed;

                movementState = MovementState.LeaveFarm;
                break;
            case MovementState.LeaveFarm:
                // Closes the exit door and heads back to PathStart; the next expiry removes the
                // character.
                BuildingMain.Instance.Animator.SetTrigger("DoorExitClose");

                ActualOccupiedTransform = BuildingMain.Instance.PathStart;
                speed = animator.GetBool("Sad") ? sadSpeed : normalSpeed;
                timer = Vector3.Distance(trans.position, ActualOccupiedTransform.position) / speed;

                movementState = MovementState.Remove;
                break;
            case MovementState.Remove:
                // Leaves the shared list before being destroyed, so the occupancy check in Move no
                // longer sees it.
                TaskManager.Characters.Remove(this);
                Destroy(gameObject);
                break;
        }

        // Records the state just queued, not the one that was handled.
        lastMovementState = movementState;
    }

    protected override void SetFinishedDisplay(bool setActive)
    {
        if (setActive)
        {
            if (finishedDisplay == null)
            {
                // Uses the task-finished display. Unlike Building's version, removing it plays no
                // tween.
                finishedDisplay = ObjectInfoDisplayManager.CreateTaskFinishedDisplay(transform);

                finishedDisplay.ChangeButtonEvent(new EventDelegate(this, "Action"));

                finishedDisplay.SetMoveAction(new Vector3(0f, 1.25f, 0f), 1f);
            }
        }
        else
        {
            if (finishedDisplay != null)
            {
                ObjectInfoDisplayManager.DestroyDisplay(finishedDisplay);
            }
        }
    }
}
