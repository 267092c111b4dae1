/*
 * Dog behaviour as a random state machine. SetNewAction picks the next state from the last one,
 * adds a one-unit grid step for walking and running, and retries up to 30 times until the target
 * is in the own area and unblocked. The state drives the animator's Sit and Sleep bools, plus
 * occasional special triggers, and sets Speed and Timer. IsAsleep from the pet base class sends a
 * standing dog straight to sleep.
 */
using System;
using UnityEngine;

public class AmbientAnimalDog : AmbientAnimalPet
{
  /// <summary>
  /// Previous state. The loop forces it to Stand when the current cell is blocked, so resting
  /// states give way to moves.
  /// </summary>
  private DogAnimationState lastState;

  protected override void Awake() { base.Awake();
    this.lastState = DogAnimationState.Stand; }

  protected override void SetNewAction() {
    UnityEngine.Vector3 newTargetPosition = this.TargetPosition;
    DogAnimationState nextState = DogAnimationState.Stand;
    // True when the dog's current cell is blocked for animals; sitting or sleeping there is never
    // kept.
    bool flag = BuildingManager.IsBlockedForAnimals(newTargetPosition);
    
    int num = 0;
    // After 30 tries, the last candidate is accepted even if it is still invalid.
    do {
      if (num < 150) {
        num++;
      } else {
        Debug.LogError("dog pathfinding error, lastState: " + lastState + ", shouldSleep: " + IsAsleep + ", nextState: " + nextState + ", oldPosWasBlocked: " + flag);
        break;
      }
      newTargetPosition = this.TargetPosition;
      
      switch (lastState)
      {
        case DogAnimationState.Stand:
          if (IsAsleep && !flag)
          {
            nextState = DogAnimationState.Sleep;
          }
          else
          {
            // Walk in one of four directions 4/7, sit 1/7, or keep standing 2/7.
            switch (UnityEngine.Random.Range(0, 7))
            {
              case 0:
                nextState = DogAnimationState.Walk;
                newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward);
                break;
              case 1:
                nextState = DogAnimationState.Walk;
                newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right);
                break;
              case 2:
                nextState = DogAnimationState.Walk;
                newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right) * -1f;
                break;
              case 3:
                nextState = DogAnimationState.Walk;
                newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward) * -1f;
                break;
              case 4:
                nextState = DogAnimationState.Sit;
                break;
              case 5:
              case 6:
                nextState = DogAnimationState.Stand;
                break;
            }
          }
          break;
        case DogAnimationState.Sit:
          if (flag)
          {
            this.lastState = DogAnimationState.Stand;
          }
          else
          {
            // Half the time the dog keeps sitting, otherwise it stands. A sitting dog only reaches
            // sleep by standing first.
            nextState = (UnityEngine.Random.Range(0, 2) != 0) ? DogAnimationState.Sit : DogAnimationState.Stand;
          }
          break;
        case DogAnimationState.Sleep:
          if (flag)
          {
            this.lastState = DogAnimationState.Stand;
          }
          else
          {
            // Sleeps on while IsAsleep holds, otherwise wakes to sitting.
            nextState = (!IsAsleep) ? DogAnimationState.Sit : DogAnimationState.Sleep;
          }
          break;
        case DogAnimationState.Walk:
        {
          // Forward run 1/7, walk in a grid direction 4/7, or stand 2/7.
          int num2 = UnityEngine.Random.Range(0, 7);
          if (num2 == 0)
          {
            nextState = DogAnimationState.Run;
            newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward);
          }
          else if (num2 == 1)
          {
            nextState = DogAnimationState.Walk;
            newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward);
          }
          else if (num2 == 2)
          {
            nextState = DogAnimationState.Walk;
            newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right);
          }
          else if (num2 == 3)
          {
            nextState = DogAnimationState.Walk;
            newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right) * -1f;
          }
          else if (num2 == 4)
          {
            nextState = DogAnimationState.Walk;
            newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward) * -1f;
          }
          else if (num2 == 5 || num2 == 6)
          {
            nextState = DogAnimationState.Stand;
          }
          break;
        }
        case DogAnimationState.Run:
        {
          // Run forward 6/11, walk forward or sideways 4/11, or stand 1/11.
          int num3 = UnityEngine.Random.Range(0, 11);
          if (0 <= num3 && num3 <= 5)
          {
            nextState = DogAnimationState.Run;
            newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward);
          }
          else if (num3 == 6 || num3 == 7)
          {
            nextState = DogAnimationState.Walk;
            newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward);
          }
          else if (num3 == 8)
          {
            nextState = DogAnimationState.Walk;
            newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right);
          }
          else if (num3 == 9)
          {
            nextState = DogAnimationState.Walk;
            newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right) * -1f;
          }
          else if (num3 == 10)
          {
            nextState = DogAnimationState.Stand;
          }
          break;
        }
      }
    } while (num < 30 && (!ExtensionManager.IsInOwnArea(newTargetPosition) || BuildingManager.IsBlockedForAnimals(newTargetPosition)));
    
    // Every state writes both bools, so no Sit or Sleep flag is left set from an earlier state.
    switch (nextState)
    {
      case DogAnimationState.Stand:
        this.Speed = 0.001f;
        // Standing lasts 3.5 to 6.5 seconds, and one time in four the idle special animation
        // plays.
        this.Timer = 3.5f + UnityEngine.Random.value * 3f;
        this.Animator.SetBool("Sit", false);
        this.Animator.SetBool("Sleep", false);
        if (UnityEngine.Random.Range(0, 4) == 0)
        {
          this.Animator.SetTrigger("IdleSpecial");
        }
        break;
      case DogAnimationState.Sit:
        this.Speed = 0.001f;
        this.Timer = 6f + UnityEngine.Random.value * 6f;
        this.Animator.SetBool("Sit", true);
        this.Animator.SetBool("Sleep", false);
        break;
      case DogAnimationState.Sleep:
        this.Speed = 0.001f;
        // Sleep is rechecked every 5 seconds; one time in three the sleep special trigger fires.
        this.Timer = 5f;
        this.Animator.SetBool("Sit", false);
        this.Animator.SetBool("Sleep", true);
        if (UnityEngine.Random.Range(0, 3) == 0)
        {
          this.Animator.SetTrigger("SleepSpecial");
        }
        break;
      case DogAnimationState.Walk:
        // Walks at 0.5 or 0.33 with equal chance; a one-unit step at 0.5 gives a Timer of 2
        // seconds.
        this.Speed = ((UnityEngine.Random.Range(0, 2) != 0) ? 0.5f : 0.33f);
        this.Timer = Vector3.Distance(this.Trans.position, newTargetPosition) / this.Speed;
        this.Animator.SetBool("Sit", false);
        this.Animator.SetBool("Sleep", false);
        break;
      case DogAnimationState.Run:
        this.Speed = 1.1f;
        this.Timer = Vector3.Distance(this.Trans.position, newTargetPosition) / this.Speed;
        this.Animator.SetBool("Sit", false);
        this.Animator.SetBool("Sleep", false);
        break;
    }
    this.lastState = nextState;
    this.TargetPosition = new UnityEngine.Vector3(UnityEngine.Mathf.Round(newTargetPosition.x), 0f, UnityEngine.Mathf.Round(newTargetPosition.z));
  }
  
  /// <summary>
  /// These values are only used within this class and are never sent to the animator as numbers.
  /// </summary>
  private enum DogAnimationState
  {
    Stand,
    Sit,
    Sleep,
    Walk,
    Run
  }
}
