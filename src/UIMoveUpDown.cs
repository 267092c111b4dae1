using UnityEngine;

/// <summary> Simple scripts to make the UI more responsive. Just add this Script to any UITexture and 
/// the Texture starts to slightly move up and down. </summary>
public class UIMoveUpDown : MonoBehaviour {
  public Vector3 Movement;
  public float Duration;

  private float value;
  private Transform trans;
  private bool up = true;

  private void Awake() {
    trans = transform;
  }

  private void Update() {
    float delta = Time.deltaTime;

    // Logic for "up/down" and normalization.
    if (up) {
      // value swings between about -0.5 and 0.5, taking Duration seconds per half-swing, and
      // changes direction at each end.
      value += delta / Duration; 
      up &= value < 0.5f;    
    } else {
      value -= delta / Duration;
      up |= value <= -0.5f;
    }
    // The step is scaled by delta, so the movement rate also depends on the frame rate, and the
    // amplitude is small.
    float v = value * 2 * 0.0025f * delta;
    trans.Translate(Movement * v);
  }
}
