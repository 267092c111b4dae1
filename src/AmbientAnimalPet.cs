/*
 * Shared setup for pets. A pet is owned (with an ID and name), a quest animal (no ID, with a
 * clickable display) or a friend's animal (name only). Sleep status drives the sleep and finished
 * displays. A click either wakes an owned pet, opens its info window or reports a quest-animal
 * click, and then plays the base click sound.
 */
using System;
using UnityEngine;

public class AmbientAnimalPet : AmbientAnimal
{
  [SerializeField]
  private Renderer petRenderer;
    
  protected UIObjectInfoDisplay DisplayPetName;
  protected UIObjectInfoDisplay DisplaySleep;
  protected UIObjectInfoDisplay DisplayWakeUpPin;
  /// <summary>
  /// Read by the cat and dog state machines to steer them toward sleeping.
  /// </summary>
  protected bool IsAsleep;

  public int? PetID { get; private set; }
  public WildlifeQuestManager.WildlifeQuestType PetType { get; private set; }

  public void InitializePet(WildlifeQuestManager.WildlifeQuestType petType, int petID, string petName, int petLook) {
    this.PetType = petType;
    this.PetID = petID;
    this.ChangeName(petName);
    this.ChangeAppearance(petLook - 1);
  }

  public void InitializeQuestAnimal(WildlifeQuestManager.WildlifeQuestType petType, int petLook) {
    this.PetType = petType;
    this.PetID = null;
    this.SetFinishedDisplay(true);
    this.ChangeAppearance(petLook - 1);
  }

  public void InitializeFriendAnimal(WildlifeQuestManager.WildlifeQuestType petType, string petName, int petLook) {
    this.PetType = petType;
    this.PetID = null;
    this.ChangeName(petName);
    this.ChangeAppearance(petLook - 1);
  }

  /// <summary>
  /// Callers pass petLook - 1, so type T with look 2 loads Pets/T_1. A missing material leaves the
  /// current one in place.
  /// </summary>
  private void ChangeAppearance(int petLook) {
    Material material = Resources.Load<Material>("Pets/" + this.PetType + "_" + petLook);
    if (material != null) {
      petRenderer.material = material;
    }
  }

  public void ChangeSleepStatus(bool isAsleep) {
    this.IsAsleep = isAsleep;
    if (isAsleep && this.DisplaySleep == null) {
      this.DisplaySleep = ObjectInfoDisplayManager.CreateSleepDisplay(this.transform);
    } else if (!isAsleep && this.DisplaySleep != null) {
      ObjectInfoDisplayManager.DestroyDisplay(this.DisplaySleep);
    }
    
    // Shows the clickable finished display while asleep and removes it when awake.
    this.SetFinishedDisplay(isAsleep);
  }

  public void ChangeName(string newName) {
    // The name display is created once and moved 0.5 above the pet; later calls only change its
    // text.
    if (this.DisplayPetName == null) {
      this.DisplayPetName = ObjectInfoDisplayManager.CreateNameDisplay(this.transform);
      this.DisplayPetName.SetMoveAction(new Vector3(0f, 0.5f, 0f), 1f, false);
    }
    this.DisplayPetName.ChangeText(newName);
  }

  public override void Action() {
    // Only owned pets carry an ID; quest and friend animals both fall through to the quest-animal
    // click.
    if (PetID.HasValue) {
      if (this.IsAsleep) {
        WildlifeQuestManager.WakeUpPet(this.PetType, this.PetID.Value);
      } else {
        ((GUIWildlifeQuestPetInfo)GameManager.GetGUIElement(typeof(GUIWildlifeQuestPetInfo))).Initialize(this.PetType, this.PetID.Value);
      }
    } else {
      WildlifeQuestManager.ClickedQuestAnimal();
    }
    
    base.Action();
  }
}
