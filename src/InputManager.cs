/*
 * Turns raw touches into static events once per frame. A single finger raises Press while it
 * rests, Move once it has travelled past a DPI-based threshold, and Release plus Click when it
 * lifts without a move or zoom having happened. Two fingers raise Zoom from the change in their
 * distance and Rotate from the change in the angle between them. The instance fields carry state
 * between frames: the drag distance, the gesture kind, and the last distance, angle and full-turn
 * count. Each event is checked for null before it is invoked, and LastPosition gives listeners the
 * latest touch point.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
	private enum TouchState
	{
		Move = 0,
		Zoom = 1,
		None = 2
	}
	
	
	public delegate void ClickAction (Vector3 pos);
	
    public static event InputManager.ClickAction Click;

    public static event InputManager.ClickAction Move;

    public static event InputManager.ClickAction Release;
	
	public static event InputManager.ClickAction Press;
	
	
	public delegate void ZoomAction (float factor);

    public static event InputManager.ZoomAction Zoom;

    public static event InputManager.ZoomAction Rotate;
	
	public static Vector3 LastPosition { get; private set;}
	
	private InputManager.TouchState touchState = InputManager.TouchState.None;
	
	/// <summary>
	/// Drag threshold in pixels. Awake sets it to a tenth of an inch at the screen's DPI, never
	/// below 10: 326 dpi gives 32.6, and a reported DPI of 0 leaves 10.
	/// </summary>
	private float moveDistance = 10f;
	
	private float distanceLastFrame;
	
	private float angleLastFrame;
	
	/// <summary>
	/// Counts how often the two-finger angle has wrapped across 0/360 degrees, so Rotate gets
	/// continuous deltas.
	/// </summary>
	private int fullRotations;
	
	/// <summary>
	/// Pixels travelled by the single finger during the current touch; null between touches.
	/// </summary>
	private float? singleTouchDistance;
	
	
	private void Awake ()
	{
		this.moveDistance = Mathf.Max (Screen.dpi * 0.1f, 10f);
	}
	
	
	private void Update ()
	{
		if (Input.touchCount == 1) { // One finger is touching the display, possibly to move the camera or click an object
			// On the first frame of a touch the value becomes 0 rather than adding the gap to the
			// previous gesture's LastPosition; later frames add the step since the last frame.
			this.singleTouchDistance = this.singleTouchDistance.HasValue ? this.singleTouchDistance + Vector2.Distance (Input.GetTouch (0).position, InputManager.LastPosition) : 0f;
			InputManager.LastPosition = Input.GetTouch (0).position;
			
			// Phases that match none of the branches below, such as Began, Stationary or a Moved
			// still within the threshold, fall through to Press, which therefore fires each frame
			// the finger rests.
			if (Input.GetTouch (0).phase == TouchPhase.Moved && this.singleTouchDistance > this.moveDistance) { // The camera should be moved
				// Release fires once when the touch switches into Move, ending the press.
				// touchState then stays Move until no fingers touch, which also keeps the Click
				// branch from running.
				if (this.touchState != InputManager.TouchState.Move && InputManager.Release != null)
					InputManager.Release (InputManager.LastPosition);
				
				if (InputManager.Move != null)
					InputManager.Move (InputManager.LastPosition);
				
				
				this.touchState = InputManager.TouchState.Move;
			}
			else if (Input.GetTouch (0).phase == TouchPhase.Ended && this.touchState == InputManager.TouchState.None) { // An object should get clicked
				this.singleTouchDistance = null;
				
				if (InputManager.Release != null) {
					InputManager.Release (InputManager.LastPosition);
				}
				
				if (InputManager.Click != null) {
					InputManager.Click (InputManager.LastPosition);
				}
			}
			else if (Input.GetTouch (0).phase == TouchPhase.Ended) {
				this.singleTouchDistance = null;
				
				if (InputManager.Release != null) {
					InputManager.Release (InputManager.LastPosition);
				}
			}
			else if (InputManager.Press != null)
				InputManager.Press (InputManager.LastPosition);
		}
		else if (Input.touchCount == 2) { // Two fingers are touching the display, possibly to rotate or zoom the camera -> reset touch-actions
			// The second finger becomes LastPosition, while a Release in this branch reports the
			// first finger's position.
			InputManager.LastPosition = Input.GetTouch (1).position;
				
			// The distance and angle are captured when either finger lands, so the first movement
			// yields deltas from that baseline and not from an older gesture.
			if (Input.GetTouch (0).phase == TouchPhase.Began || Input.GetTouch (1).phase == TouchPhase.Began) {
				this.distanceLastFrame = Vector2.Distance (Input.GetTouch (0).position, Input.GetTouch (1).position);
				this.angleLastFrame = this.GetAngle (Input.GetTouch (0).position,Input.GetTouch (1).position);
			
			}
			else if (Input.GetTouch (0).phase == TouchPhase.Ended || Input.GetTouch (1).phase == TouchPhase.Ended) {
				if (InputManager.Release != null)
					InputManager.Release (Input.GetTouch (0).position);
			
			}
			else if (Input.GetTouch (0).phase == TouchPhase.Moved || Input.GetTouch (1).phase == TouchPhase.Moved) {
				// Marking Zoom keeps a later single-finger lift from counting as a Click.
				this.touchState = InputManager.TouchState.Zoom;
				
				// Scaling
				float curDistance = Vector2.Distance (Input.GetTouch (0).position,Input.GetTouch (1).position);
				// Zoom receives a tenth of the change in finger distance: spreading from 200 to
				// 240 pixels sends 4, and pinching sends a negative value.
				float factor = curDistance - this.distanceLastFrame;
				
				if (InputManager.Zoom != null)
					InputManager.Zoom (factor * 0.1f);
				
				this.distanceLastFrame = curDistance;
				
				// Rotation
				float curAngle = this.GetAngle (Input.GetTouch (0).position,Input.GetTouch (1).position);
				float fullAngleLastFrame = this.angleLastFrame + this.fullRotations * 360f;
				
				// A jump across 0/360 counts as a wrap. Going from 350 to 10 degrees raises
				// fullRotations, so the delta is (10 + 360) - 350 = 20 rather than -340.
				if (this.angleLastFrame > 270f && curAngle < 90f)
					this.fullRotations++;
				else if (this.angleLastFrame < 90f && curAngle > 270f)
					this.fullRotations--;
				
				float fullAngle = curAngle + this.fullRotations * 360f;
				float factor2 = fullAngle - fullAngleLastFrame;
				
				if (InputManager.Rotate != null)
					InputManager.Rotate (factor2);
				
				this.angleLastFrame = curAngle;
			}
		}
		else { // No finger is touching the display
			// This branch also runs for three or more fingers, so those frames reset the turn
			// count and gesture kind as well.
			this.fullRotations = 0;
			this.touchState = InputManager.TouchState.None;
		}
	}
	
	
	private float GetAngle (Vector2 pos1, Vector2 pos2)
	{
		Vector2 vec = pos1 - pos2;
		// Atan2 gives -180..180 degrees, and adding 180 shifts this into 0..360. Because the angle
		// is taken from pos1 - pos2, swapping the fingers changes it by 180.
		return Mathf.Atan2 (vec.y, vec.x) * 180f / Mathf.PI + 180f;
	}
}
