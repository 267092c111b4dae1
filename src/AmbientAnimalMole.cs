/*
 * Mole on a friend's farm that pops in and out of the ground at a fixed spot and can only be
 * clicked while visible.
 */
using System.Collections.Generic;
using UnityEngine;

public class AmbientAnimalMole : AmbientAnimal
{
  private bool isHidden;

  public void InitializeOnFriendFarm(List<Extension> extensions)
  {
    // Draws a point inside a random extension, then rounds x or z so the point lies on a grid
    // line, repeating until the spot is not blocked. The list must not be empty, or indexing
    // fails.
    do
    {
      ExtensionManager.ExtensionData data = extensions[Random.Range(0, extensions.Count)].Data;
      Trans.position = new Vector3(Random.Range(data.StartPos.x, data.EndPos.x), 0f, Random.Range(data.StartPos.y, data.EndPos.y));
      Trans.position = ((Random.Range(0, 2) != 0) ? new Vector3(Trans.position.x, Trans.position.y, Mathf.Round(Trans.position.z)) : new Vector3(Mathf.Round(Trans.position.x), Trans.position.y, Trans.position.z));
    } while (BuildingManager.IsBlockedForAnimals(Trans.position));
    Trans.localEulerAngles = new Vector3(0f, Random.value * 360f, 0f);
    isHidden = Random.Range(0, 2) == 0;
    SetFinishedDisplay(true);
  }

  /// <summary>
  /// Replaces the base Update, so the mole never turns or moves; only the timer runs.
  /// </summary>
  protected override void Update()
  {
      this.Timer -= Time.deltaTime;
      if (this.Timer <= 0f)
      {
        this.SetNewAction();
      }
  }

  public override void Action()
  {
    if (!isHidden) {
      VisitFriendManager.ClickAnimalRequest(this);
      base.Action();
    }
  }

  /// <summary>
  /// Needs the FinishedDisplay created in InitializeOnFriendFarm. The mole stays hidden for 2 to 10
  /// seconds and visible for 0.5 to 4.
  /// </summary>
  protected override void SetNewAction()
  {
    isHidden = !isHidden;
    Animator.SetBool("Hide", isHidden);
    
    if (isHidden) {
      Timer = Random.Range(2f, 10f);
      FinishedDisplay.Deactivate();
    } else {
      Timer = Random.Range(0.5f, 4f);
      FinishedDisplay.Activate();
      FinishedDisplay.PlaceInfoDisplay();
    }
  }
}
