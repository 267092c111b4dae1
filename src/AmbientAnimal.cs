/*
 * Base behaviour for wandering scene animals. Each frame, Update counts Timer down, and when it
 * reaches zero it calls the overridable SetNewAction, which subclasses use to pick a new Speed,
 * TargetPosition and Timer. Update then turns the body toward TargetPosition and moves it forward
 * at Speed, so the animal travels along its facing rather than sliding straight to the target.
 * Clicks on the floating finished display call Action.
 */
using System.Collections.Generic;
using UnityEngine;

public class AmbientAnimal : MonoBehaviour
{
  [SerializeField]
  private float turnSpeed;
  [SerializeField]
  protected List<AudioClip> ClickSounds;

  protected Animator Animator { get; set; }
  protected float Speed { get; set; }
  protected float Timer { get; set; }
  protected Vector3 TargetPosition { get; set; }
  protected Transform Trans { get; set; }

  protected UIObjectInfoDisplay FinishedDisplay { get; set; }

  protected virtual void Awake()
  {
    Trans = transform;
    Animator = GetComponent<Animator>();
    // Snaps the start position to whole x and z at ground height, so later one-unit steps from
    // subclasses stay on integer coordinates.
    TargetPosition = new Vector3(Mathf.Round(Trans.position.x), 0f, Mathf.Round(Trans.position.z));
    Timer = 0f;
  }

  protected virtual void Update()
  {
    Timer -= Time.deltaTime;
    if (Timer <= 0f)
    {
      SetNewAction();
    }

    // Rotation is skipped within 0.1 of the target, where the direction vector is close to zero.
    if (Vector3.Distance(Trans.position, TargetPosition) > 0.1f)
    {
      Quaternion rotation = Quaternion.LookRotation(TargetPosition - Trans.position);
      if (Quaternion.Angle(Trans.rotation, rotation) > 0.1f)
      {
        Trans.rotation = Quaternion.Slerp(Trans.rotation, rotation, Time.deltaTime * this.turnSpeed);
      }
    }

    Trans.Translate(Vector3.forward * Speed * Time.deltaTime);

    if (Animator != null)
    {
      Animator.SetFloat("MoveSpeed", Speed);
    }
  }

  protected virtual void SetNewAction()
  {
  }

  /// <summary>
  /// Keeps only the larger of the x and z components and rounds it, giving a single-axis grid step.
  /// For example, (0.8, 0, -0.6) becomes (1, 0, 0); ties go to z.
  /// </summary>
  protected static Vector3 RoundVector(Vector3 eulers)
  {
    return (Mathf.Abs(eulers.x) > Mathf.Abs(eulers.z)) ? new Vector3(Mathf.Round(eulers.x), 0f, 0f) : new Vector3(0f, 0f, Mathf.Round(eulers.z));
  }

  public virtual void Action()
  {
    if (AudioManager.GetSoundVolume() > 0f && ClickSounds != null && ClickSounds.Count > 0 && audio != null)
    {
      // The integer Random.Range excludes its upper bound, so each clip index from 0 to Count - 1
      // can be drawn.
      audio.PlayOneShot(ClickSounds[Random.Range(0, ClickSounds.Count)]);
    }
  }

  public void SetFinishedDisplay(bool setActive)
  {
    if (setActive)
    {
      // Creates the display only once; its button calls Action by name.
      if (FinishedDisplay == null)
      {
        FinishedDisplay = ObjectInfoDisplayManager.CreateTaskFinishedDisplay(transform);
        FinishedDisplay.ChangeButtonEvent(new EventDelegate(this, "Action"));
        FinishedDisplay.SetMoveAction(new Vector3(0f, 1.25f, 0f), 1f, false);
      }
    }
    else if (FinishedDisplay != null)
    {
      ObjectInfoDisplayManager.DestroyDisplay(FinishedDisplay);
    }
  }
}
