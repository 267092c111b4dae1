/*
 * Deer that roam inside the area but outside the own area. Each action either steps one grid unit
 * or stands still for 1 to 11 seconds, retrying until the target satisfies both area checks.
 */
using System;
using UnityEngine;

public class AmbientAnimalDeer : AmbientAnimal
{
  protected override void SetNewAction() {
    UnityEngine.Vector3 newTargetPosition = this.TargetPosition;

    int num = 0;
    // There is no 30-try limit here; after 150 failed tries an error is logged and the last
    // candidate is used.
    do {
      if (num < 150) {
        num++;
      } else {
        Debug.LogError("deer pathfinding error");
        break;
      }
      
      // Forward 3/11, back 1/11, left 2/11, right 2/11, stand still 3/11.
      switch (UnityEngine.Random.Range(0, 11))
      {
        case 0:
        case 1:
        case 2:
          newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward);
          // Speed and Timer are set on every try, so the values kept belong to the accepted
          // candidate.
          this.Speed = 0.2f + UnityEngine.Random.value * 0.2f;
          this.Timer = Vector3.Distance(this.Trans.position, newTargetPosition) / this.Speed;
          break;
        case 3:
          newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.forward) * -1f;
          this.Speed = 0.2f + UnityEngine.Random.value * 0.1f;
          this.Timer = Vector3.Distance(this.Trans.position, newTargetPosition) / this.Speed;
          break;
        case 4:
        case 5:
          newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right) * -1f;
          this.Speed = 0.2f + UnityEngine.Random.value * 0.2f;
          this.Timer = Vector3.Distance(this.Trans.position, newTargetPosition) / this.Speed;
          break;
        case 6:
        case 7:
          newTargetPosition = this.TargetPosition + AmbientAnimal.RoundVector(this.transform.right);
          this.Speed = 0.2f + UnityEngine.Random.value * 0.2f;
          this.Timer = Vector3.Distance(this.Trans.position, newTargetPosition) / this.Speed;
          break;
        case 8:
        case 9:
        case 10:
          // Standing still is only accepted if the current target already passes both area checks.
          newTargetPosition = this.TargetPosition;
          this.Speed = 0.001f;
          this.Timer = 1f + UnityEngine.Random.value * 10f;
          break;
      }
    } while (!ExtensionManager.IsInArea(newTargetPosition) || ExtensionManager.IsInOwnArea(newTargetPosition));
    
    this.TargetPosition = new UnityEngine.Vector3(UnityEngine.Mathf.Round(newTargetPosition.x), 0f, UnityEngine.Mathf.Round(newTargetPosition.z));
  }
}
