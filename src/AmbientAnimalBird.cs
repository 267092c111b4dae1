/*
 * Flying animal: each action draws a random point in a box 2.8 to 3.8 units high, and Timer is set
 * to the travel time at the chosen speed.
 */
using System;
using UnityEngine;

public class AmbientAnimalBird : AmbientAnimal
{
  protected override void SetNewAction()
  {
    this.Speed = 1f + UnityEngine.Random.value * 0.4f;
    this.TargetPosition = new UnityEngine.Vector3(-20f + UnityEngine.Random.value * 50f, 2.8f + UnityEngine.Random.value * 1f, -20f + UnityEngine.Random.value * 50f);
    this.Timer = UnityEngine.Vector3.Distance(this.Trans.position, this.TargetPosition) / this.Speed;
  }
}
