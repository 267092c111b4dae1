/*
 * Fish that swim within a fixed rectangle below the surface and, near the end of some swims, rise
 * briefly to the surface and dive back.
 */
using System;
using UnityEngine;

public class AmbientAnimalFish : AmbientAnimal
{
  private bool inAnimation;

  protected override void SetNewAction() {
    this.Speed = 0.6f + UnityEngine.Random.value * 0.2f;
    UnityEngine.Vector3 newTarget;
    for (;;) {
      newTarget = new UnityEngine.Vector3(
        this.Trans.position.x - 5f + 10f * UnityEngine.Random.value, 
        -0.7f, 
        this.Trans.position.z - 5f + 10f * UnityEngine.Random.value);
      // Points up to 5 units from the fish are redrawn until they fall inside x -10 to 35 and z
      // -17 to -5.
      if (newTarget.x >= -10f && newTarget.x <= 35f && newTarget.z >= -17f && newTarget.z <= -5f) {
        break;
      }
    }
    
    this.TargetPosition = newTarget;
    this.Timer = UnityEngine.Vector3.Distance(this.Trans.position, this.TargetPosition) / this.Speed;
  }

  protected override void Update()
  {
    // When the countdown passes through 3.2 to 3 seconds left, the target is raised to y 0 for a
    // second, then lowered to -1. Because Update steers toward the target, the fish tilts up and
    // back down.
    if (Timer < 3.2f && Timer > 3f && !inAnimation) {
      inAnimation = true;
    } else if (Timer > 2f && Timer < 3f && inAnimation) {
      this.TargetPosition = new Vector3(this.TargetPosition.x, 0f, this.TargetPosition.z);
    } else if (Timer <= 2f && Timer > 1f && inAnimation) {
      this.TargetPosition = new Vector3(this.TargetPosition.x, -1f, this.TargetPosition.z);
    } else if (Timer <= 1f && inAnimation) {
      inAnimation = false;
    }
    
    base.Update();
  }
}
