/*
 * Cat behaviour as a random state machine. SetNewAction draws the next animation state from the
 * previous one, adding a one-unit grid step for walking and running, and retries until the target
 * lies in the own area and is not blocked for animals. The chosen state goes to the animator as an
 * integer and sets Speed and Timer, and the target is then snapped to whole coordinates. IsAsleep,
 * set through the pet base class, moves the cat toward sitting and then sleeping.
 */
using System;
using UnityEngine;

public class AmbientAnimalCat : AmbientAnimalPet
{
  /// <summary>
  /// State chosen by the previous SetNewAction call. The transition table branches on it, and the
  /// loop resets it to Stand when the current cell is blocked.
  /// </summary>
  private AmbientAnimalCat.CatAnimationState lastState;

  protected override void Awake() { base.Awake();
    this.lastState = AmbientAnimalCat.CatAnimationState.Stand; }
  
  protected override void SetNewAction() {
    UnityEngine.Vector3 newTargetPosition = this.TargetPosition;
    AmbientAnimalCat.CatAnimationState nextState = AmbientAnimalCat.CatAnimationState.Stand;
    // Whether the cat's current target cell is blocked. Resting states are only kept when it is
    // free; otherwise they hand over to Stand, whose random moves can lead off the cell.
    bool flag = BuildingManager.IsBlockedForAnimals(newTargetPosition);
    
    int num = 0;
    // At most 30 tries. After the 30th, num < 30 in the loop condition is false, and the last
    // candidate is accepted even if it is blocked or outside the own area.
    do {
      if (num < 150) {
        num++;
      } else {
        Debug.LogError("cat pathfinding error, lastState: " + lastState + ", shouldSleep: " + IsAsleep + ", nextState: " + nextState + ", oldPosWasBlocked: " + flag);
        break;
      }
      // Each try starts again from the current target. A state that sets no new position keeps the
      // cat where it is and is accepted only if that cell is valid.
      newTargetPosition = this.TargetPosition;
      
      switch (lastState)
      {
        case AmbientAnimalCat.CatAnimationState.Stand:
          // An asleep cat sits first; Sit then leads to Sleep.
          if (IsAsleep && !flag)
          {
            nextState = AmbientAnimalCat.CatAnimationState.Sit;
          }
          else
          {
            // Seven equal outcomes: lurk 1/7, sit 2/7, and a walk in each of the four grid
            // directions at 1/7 apiece.
            switch (UnityEngine.Random.Range(0, 7))
            {
              case 0:
                nextState = AmbientAnimalCat.CatAnimationState.Lurk;
                break;
              case 1:
              case 2:
                nextState = AmbientAnimalCat.CatAnimationState.Sit;
                break;
              case 3:
                nextState = AmbientAnimalCat.CatAnimationState.Walk;
                // One step along the grid axis nearest to the current facing.
                newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward);
                break;
              case 4:
                nextState = AmbientAnimalCat.CatAnimationState.Walk;
                newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right);
                break;
              case 5:
                nextState = AmbientAnimalCat.CatAnimationState.Walk;
                newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right) * -1f;
                break;
              case 6:
                nextState = AmbientAnimalCat.CatAnimationState.Walk;
                newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward) * -1f;
                break;
            }
          }
          break;
        case AmbientAnimalCat.CatAnimationState.Sleep:
          if (flag)
          {
            // On a blocked cell, switching lastState to Stand makes the next try use the Stand
            // branch.
            this.lastState = AmbientAnimalCat.CatAnimationState.Stand;
          }
          else
          {
            nextState = IsAsleep ? AmbientAnimalCat.CatAnimationState.Sleep : AmbientAnimalCat.CatAnimationState.Sit;
          }
          break;
        case AmbientAnimalCat.CatAnimationState.Sit:
          if (IsAsleep && !flag)
          {
            nextState = AmbientAnimalCat.CatAnimationState.Sleep;
          }
          else if (flag)
          {
            this.lastState = AmbientAnimalCat.CatAnimationState.Stand;
          }
          else
          {
            // Sit, clean or stand, a third each.
            switch (UnityEngine.Random.Range(0, 3))
            {
              case 0:
                nextState = AmbientAnimalCat.CatAnimationState.Sit;
                break;
              case 1:
                nextState = AmbientAnimalCat.CatAnimationState.Clean;
                break;
              case 2:
                nextState = AmbientAnimalCat.CatAnimationState.Stand;
                break;
            }
          }
          break;
        case AmbientAnimalCat.CatAnimationState.Clean:
          if (flag)
          {
            this.lastState = AmbientAnimalCat.CatAnimationState.Stand;
          }
          else
          {
            nextState = AmbientAnimalCat.CatAnimationState.Sit;
          }
          break;
        case AmbientAnimalCat.CatAnimationState.Lurk:
        {
          // Lurking leads to a run in 7 of 8 cases, with half of all cases straight ahead;
          // otherwise the cat goes back to standing.
          int num2 = UnityEngine.Random.Range(0, 8);
          if (0 <= num2 && num2 <= 3)
          {
            nextState = AmbientAnimalCat.CatAnimationState.Run;
            newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward);
          }
          else if (num2 == 4)
          {
            nextState = AmbientAnimalCat.CatAnimationState.Run;
            newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right);
          }
          else if (num2 == 5)
          {
            nextState = AmbientAnimalCat.CatAnimationState.Run;
            newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right) * -1f;
          }
          else if (num2 == 6)
          {
            nextState = AmbientAnimalCat.CatAnimationState.Run;
            newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward) * -1f;
          }
          else if (num2 == 7)
          {
            nextState = AmbientAnimalCat.CatAnimationState.Stand;
          }
          break;
        }
        case AmbientAnimalCat.CatAnimationState.Walk:
        {
          // Walk again 4/7, stand 2/7, or break into a forward run 1/7.
          int num3 = UnityEngine.Random.Range(0, 7);
          if (num3 == 0)
          {
            nextState = AmbientAnimalCat.CatAnimationState.Walk;
            newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward);
          }
          else if (num3 == 1)
          {
            nextState = AmbientAnimalCat.CatAnimationState.Walk;
            newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right);
          }
          else if (num3 == 2)
          {
            nextState = AmbientAnimalCat.CatAnimationState.Walk;
            newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right) * -1f;
          }
          else if (num3 == 3)
          {
            nextState = AmbientAnimalCat.CatAnimationState.Walk;
            newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward) * -1f;
          }
          else if (num3 == 4 || num3 == 5)
          {
            nextState = AmbientAnimalCat.CatAnimationState.Stand;
          }
          else if (num3 == 6)
          {
            nextState = AmbientAnimalCat.CatAnimationState.Run;
            newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward);
          }
          break;
        }
        case AmbientAnimalCat.CatAnimationState.Run:
        {
          // Keep running forward 6/11, slow to a walk 4/11, or stop 1/11. A run never turns
          // straight back.
          int num4 = UnityEngine.Random.Range(0, 11);
          if (0 <= num4 && num4 <= 5)
          {
            nextState = AmbientAnimalCat.CatAnimationState.Run;
            newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward);
          }
          else if (num4 == 6 || num4 == 7)
          {
            nextState = AmbientAnimalCat.CatAnimationState.Walk;
            newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward);
          }
          else if (num4 == 8)
          {
            nextState = AmbientAnimalCat.CatAnimationState.Walk;
            newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right);
          }
          else if (num4 == 9)
          {
            nextState = AmbientAnimalCat.CatAnimationState.Walk;
            newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right) * -1f;
          }
          else if (num4 == 10)
          {
            nextState = AmbientAnimalCat.CatAnimationState.Stand;
          }
          break;
        }
      }
    } while (num < 30 && (!ExtensionManager.IsInOwnArea(newTargetPosition) || BuildingManager.IsBlockedForAnimals(newTargetPosition)));
    
    // The animator receives the enum's ordinal, from Sleep 0 through Run 6, so reordering the enum
    // changes which animations play.
    this.Animator.SetInteger("State", (int)nextState);
    switch (nextState)
    {
      case AmbientAnimalCat.CatAnimationState.Stand:
        // Resting states use a tiny non-zero speed and a random duration; for example, Stand lasts
        // 1.5 to 7.5 seconds.
        this.Speed = 0.001f;
        this.Timer = 1.5f + UnityEngine.Random.value * 6f;
        break;
      case AmbientAnimalCat.CatAnimationState.Sleep:
        this.Speed = 0.001f;
        this.Timer = 4f + UnityEngine.Random.value * 4f;
        // One sleep in five also fires the special sleep animation.
        if (UnityEngine.Random.Range(0, 5) == 0)
        {
          this.Animator.SetTrigger("SleepSpecial");
        }
        break;
      case AmbientAnimalCat.CatAnimationState.Sit:
        this.Speed = 0.001f;
        this.Timer = 2f + UnityEngine.Random.value * 4f;
        break;
      case AmbientAnimalCat.CatAnimationState.Clean:
        this.Speed = 0.001f;
        this.Timer = 2f + UnityEngine.Random.value * 6f;
        break;
      case AmbientAnimalCat.CatAnimationState.Lurk:
        this.Speed = 0.001f;
        this.Timer = 1.75f;
        break;
      case AmbientAnimalCat.CatAnimationState.Walk:
        this.Speed = 0.2f + UnityEngine.Random.value * 0.3f;
        // Timer is the travel time: at speed 0.25, a one-unit step lasts 4 seconds, after which
        // the next action is chosen.
        this.Timer = UnityEngine.Vector3.Distance(this.Trans.position, newTargetPosition) / this.Speed;
        break;
      case AmbientAnimalCat.CatAnimationState.Run:
        this.Speed = 1.05f;
        this.Timer = UnityEngine.Vector3.Distance(this.Trans.position, newTargetPosition) / this.Speed;
        break;
    }
    this.lastState = nextState;
    // Snapping to whole x and z at ground level removes drift, so the next step starts from a grid
    // point.
    this.TargetPosition = new UnityEngine.Vector3(UnityEngine.Mathf.Round(newTargetPosition.x), 0f, UnityEngine.Mathf.Round(newTargetPosition.z));
  }
  
  private enum CatAnimationState
  {
    Sleep,
    Stand,
    Sit,
    Clean,
    Lurk,
    Walk,
    Run
  }
}
