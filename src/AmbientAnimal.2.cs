/*
 * Drives two ambient animals on top of AmbientAnimal. The racoon's SetNewAction picks its next
 * step from a small Idle/Walk/Run state machine and produces a new TargetPosition, Speed and
 * Timer. lastState carries the previous choice, so each step depends on the one before. The deer
 * passes clicks to the wildlife quest before the normal click handling.
 */
using UnityEngine;

public class AmbientAnimalRacoon : AmbientAnimal
{
    private enum RacoonState
    {
        Idle, Walk, Run
    }

    /// <summary>
    /// State chosen by the previous SetNewAction call; it selects which transition table applies
    /// next.
    /// </summary>
    private RacoonState lastState { get; set; }

    protected override void Awake()
    {
        base.Awake();
        // Starting in Idle means the first move is always a walk to a neighbouring cell.
        lastState = RacoonState.Idle;
    }

    protected override void SetNewAction()
    {
        Vector3 target = TargetPosition;
        RacoonState newState = RacoonState.Idle;
        int pathfindingSafeGuard = 0;
        // Draws candidates until ExtensionManager reports the target inside the area but not in
        // the own area. After 150 draws it logs an error and keeps the last candidate.
        do
        {
            if (pathfindingSafeGuard < 150) { pathfindingSafeGuard++; }
            else { Debug.LogError("racoon pathfinding error"); break; }

            if (lastState == RacoonState.Idle)
            {
                newState = RacoonState.Walk;

                // Integer Random.Range excludes the max, so rand is 0–6. Forward, right and left
                // each have 2/7, backward has 1/7, and the state always becomes Walk.
                int rand = Random.Range(0, 7);
                if (rand >= 0 && rand <= 1) target = TargetPosition + RoundVector(transform.forward);
                else if (rand >= 2 && rand <= 3) target = TargetPosition + RoundVector(transform.right);
                else if (rand >= 4 && rand <= 5) target = TargetPosition + RoundVector(transform.right) * -1;
                else if (rand >= 6 && rand <= 6) target = TargetPosition + RoundVector(transform.forward) * -1;
            }
            else if (lastState == RacoonState.Walk)
            {
                // rand is 0–8: run forward 2/9, walk right 2/9, walk left 2/9, or stop in place
                // and idle 3/9.
                int rand = Random.Range(0, 9);
                if (rand >= 0 && rand <= 1)
                {
                    target = TargetPosition + RoundVector(transform.forward);
                    newState = RacoonState.Run;
                }
                else if (rand >= 2 && rand <= 3)
                {
                    target = TargetPosition + RoundVector(transform.right);
                    newState = RacoonState.Walk;
                }
                else if (rand >= 4 && rand <= 5)
                {
                    target = TargetPosition + RoundVector(transform.right) * -1;
                    newState = RacoonState.Walk;
                }
                else if (rand >= 6 && rand <= 8)
                {
                    target = TargetPosition;
                    newState = RacoonState.Idle;
                }
            }
            else if (lastState == RacoonState.Run)
            {
                // rand is 0–11: keep running forward 5/12; walk forward, right or left 2/12 each;
                // stop 1/12.
                int rand = Random.Range(0, 12);
                if (rand >= 0 && rand <= 4)
                {
                    target = TargetPosition + RoundVector(transform.forward);
                    newState = RacoonState.Run;
                }
                else if (rand >= 5 && rand <= 6)
                {
                    target = TargetPosition + RoundVector(transform.forward);
                    newState = RacoonState.Walk;
                }
                else if (rand >= 7 && rand <= 8)
                {
                    target = TargetPosition + RoundVector(transform.right);
                    newState = RacoonState.Walk;
                }
                else if (rand >= 9 && rand <= 10)
                {
                    target = TargetPosition + RoundVector(transform.right) * -1;
                    newState = RacoonState.Walk;
                }
                else if (rand >= 11 && rand <= 11)
                {
                    target = TargetPosition;
                    newState = RacoonState.Idle;
                }
            }
        } while (!ExtensionManager.IsInArea(target) || ExtensionManager.IsInOwnArea(target));

        // Timer is travel time, distance over speed, measured to the unrounded target. A 1-unit
        // step at walk speed 0.4 takes 2.5 s. Idle gets a near-zero speed and a pause of 0.8–2.6
        // s.
        switch (newState)
        {
            case RacoonState.Idle:
                Speed = 0.001f;
                Timer = 0.8f + Random.value * 1.8f;
                break;
            case RacoonState.Walk:
                Speed = 0.35f + Random.value * 0.15f;
                Timer = Vector3.Distance(Trans.position, target) / Speed;
                break;
            case RacoonState.Run:
                Speed = 0.75f + Random.value * 0.1f;
                Timer = Vector3.Distance(Trans.position, target) / Speed;
                break;
        }

        lastState = newState;
        // Snaps x and z to whole numbers on the ground plane, so targets stay on grid cells.
        TargetPosition = new Vector3(Mathf.Round(target.x), 0, Mathf.Round(target.z));
    }
}

public class AmbientAnimalWildlifeDeer : AmbientAnimal
{
    private enum DeerAnimationState
    {
        Happy,
        Sad,
        Eat,
        Sleep
    }

    /// <summary>
    /// Reports the click to the wildlife quest, then runs the normal AmbientAnimal click.
    /// </summary>
    public override void Action()
    {
        WildlifeQuestManager.ClickedQuestAnimal();

        base.Action();
    }

    protected override void SetNewAction()
    {
        // The quest is gone once the deer has starved, until the next quest replaces the deer.
        if (WildlifeQuestManager.ActualWildlifeQuest != null && WildlifeQuestManager.ActualWildlifeQuest.TimeFeedingStart < 0)
        {
        }
    }
}
