using System.Collections;
using UnityEngine;

/// <summary>
/// This class manages the main camera.
/// It provides methods for mouse move, zoom and other functions.
/// </summary>
public class CameraController : MonoBehaviour 
{
    private static CameraController instance;

    public static Transform CameraTransform { get; private set; }

    /// <summary>
    /// Returns if the CameraController currently moves the main camera or not.
    /// </summary>
    public static bool IsInAction
    {
        get { return instance.isInAction; }
    }

    public float MoveSensitivity;           // how fast the camera moves
    public float ZoomSensitivity;           // how fast the camera zooms
    public float RotationSensitivity;       // how fast the camera rotates

    public string RaycastMask;              // the layername of objects the camera should center

    public float ZoomMin;
    public float ZoomMax;

    public Rect MoveArea;

    public string UIHitboxExceptionTag;     // if hit an object with this tag, it will move the camera too

    private Vector3? lastPosition;          // the last touch postion
    private bool isActive;                  // is the CameraController active or not
    private bool isInAction;                // is the CameraController currently moving the main camera or not

    private Vector3? storedPosition;
    private Quaternion? storedRotation;

    private IEnumerator actualRotationCoroutine;       // references to current running coroutines
    private IEnumerator actualMoveCoroutine;
    private bool isActiveAfterMove;                     // was input on before the move animations started

    /// <summary>
    /// Sets the CameraController active or not. if it is deactivated it does not work.
    /// </summary>
    /// <param name="state">Is the CameraController active.</param>
    public static void SetActive(bool state)
    {
        // Handlers are only added or removed on a state change, so repeated calls never subscribe
        // twice.
        if (state && !instance.isActive)
        {
            InputManager.Move += instance.Move;
            InputManager.Zoom += instance.Zoom;
            InputManager.Rotate += instance.Rotate;
            InputManager.Release += instance.Release;
        }
        else if (!state && instance.isActive)
        {
            // Releasing before unsubscribing clears the drag start so the next activation does not
            // jump from a stale touch position.
            instance.Release(new Vector3());
            InputManager.Move -= instance.Move;
            InputManager.Zoom -= instance.Zoom;
            InputManager.Rotate -= instance.Rotate;
            InputManager.Release -= instance.Release;
        }

        instance.isActive = state;
    }

    /// <summary>
    /// Moves the camera to the specific values by direct time.
    /// </summary>
    /// <param name="position"></param>
    /// <param name="rotation"></param>
    /// <param name="time"></param>
    public static void MoveToPoint(Vector3? position, Quaternion? rotation, float time)
    {
        // A positive time animates via coroutine; zero or negative time jumps immediately and
        // leaves any running animation untouched.
        if (time > 0f)
        {
            if (instance.actualMoveCoroutine != null)
            {
                instance.StopCoroutine(instance.actualMoveCoroutine);
            }

            if (instance.actualRotationCoroutine != null)
            {
                // The rotate-around coroutine is stopped too, since it would otherwise fight the
                // move animation.
                instance.StopCoroutine(instance.actualRotationCoroutine);
            }

            instance.actualMoveCoroutine = instance.MoveToPositionCoroutine(position, rotation, time);
            instance.StartCoroutine(instance.actualMoveCoroutine);
        }
        else
        {
            if (position != null)
            {
                instance.transform.position = position.Value;
            }

            if (rotation != null)
            {
                instance.transform.rotation = rotation.Value;
            }
        }
    }

    public static void CenterOnPoint(Vector2 position, float time, float height, Quaternion? newRotation = null)
    {
        if (!string.IsNullOrEmpty(instance.RaycastMask))
        {
            RaycastHit raycastHit;
            int layerMask = 1 << LayerMask.NameToLayer(instance.RaycastMask);

            // The ray starts at the target height above the camera's current x and z, so the
            // offset is measured as seen from that height.
            if (Physics.Raycast(new Vector3(instance.transform.position.x, height, instance.transform.position.z), Camera.main.transform.forward, out raycastHit, Mathf.Infinity, layerMask))
            {
                // The offset shifts the camera so that the point seen on the ground lands on the
                // given position, and the height changes to the target height.
                Vector3 vectorDiff = new Vector3(position.x - raycastHit.point.x, height - instance.transform.position.y, position.y - raycastHit.point.z);
                MoveToPoint(instance.transform.position + vectorDiff, newRotation, time);
            }
        }
    }

    public static void CenterOnPoint(Vector2 position, float time = 1f)
    {
        // Keeps the current height, so only the horizontal view moves.
        CenterOnPoint(position, time, instance.transform.position.y);
    }

    public static void StorePosition()
    {
        instance.storedPosition = instance.transform.position;
        instance.storedRotation = instance.transform.rotation;
    }

    public static void MoveToStoredPosition(float time)
    {
        // Does nothing until StorePosition has been called once.
        if (instance.storedPosition != null)
        {
            MoveToPoint(instance.storedPosition.Value, instance.storedRotation, time);
        }
    }

    /// <summary>
    /// Let the camera rotate constantly around a specific point.
    /// </summary>
    /// <param name="speed"></param>
    /// <param name="position"></param>
    public static void RotateAround(float speed, Vector3 position)
    {
        if (instance.actualRotationCoroutine != null)
        {
            instance.StopCoroutine(instance.actualRotationCoroutine);
        }

        instance.actualRotationCoroutine = instance.RotateAroundCoroutine(speed, position);
        instance.StartCoroutine(instance.actualRotationCoroutine);
    }

    public static bool RayCastToGround(out RaycastHit raycastHit)
    {
        raycastHit = new RaycastHit();

        if (!string.IsNullOrEmpty(instance.RaycastMask))
        {
            int layerMask = 1 << LayerMask.NameToLayer(instance.RaycastMask);

            if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out raycastHit, Mathf.Infinity, layerMask))
            {
                return true;
            }
        }

        return false;
    }

    private void Awake()
    {
        instance = this;

        CameraTransform = transform;
    }

    private void OnDestroy()
    {
        // Unsubscribes the input handlers so the input events never call into a destroyed camera.
        SetActive(false);
    }

    /// <summary>
    /// Makes the camera move depending on the touch position.
    /// This funktion is added to the InputManager.
    /// </summary>
    /// <param name="pos">Current touch position.</param>
    private void Move(Vector3 pos)
    {
        if (isActive)
        {
            // The first touch only records a start position; movement starts with the second
            // sample.
            if (lastPosition != null)
            {
                // Drags over UI are ignored unless the hovered UI object carries the exception
                // tag.
                if (UICamera.hoveredObject == null || UICamera.hoveredObject.tag == UIHitboxExceptionTag)
                {
                    isInAction = true;
                    // Screen y maps to the camera's local z, and the difference is last minus
                    // current so the view follows the finger.
                    transform.Translate((lastPosition.Value.x - pos.x) * GetMoveSpeed(), 0f, (lastPosition.Value.y - pos.y) * GetMoveSpeed());
                    CheckForMoveArea();
                }
            }
            
            lastPosition = pos;
        }
    }

    /// <summary>
    /// Makes the camera rotate depending on the touch distance.
    /// This funktion is added to the InputManager.
    /// </summary>
    /// <param name="factor">The distance between two touch positions.</param>
    private void Rotate(float factor)
    {
        if (isActive)
        {
            // With a ground mask, the camera orbits the point it looks at; without one it turns in
            // place and no area check is done.
            if (!string.IsNullOrEmpty(RaycastMask))
            {
                RaycastHit raycastHit;
                int layerMask = 1 << LayerMask.NameToLayer(RaycastMask);

                if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out raycastHit, Mathf.Infinity, layerMask))
                {
                    isInAction = true;
                    transform.RotateAround(raycastHit.point, new Vector3(0f, 1f, 0f), factor * RotationSensitivity);   
                    CheckForMoveArea();
                }
            }
            else
            {
                isInAction = true;
                transform.RotateAround(transform.position, new Vector3(0f, 1f, 0f), factor * RotationSensitivity);
            }
        }
    }

    /// <summary>
    /// Makes the camera zoom depending on the zoom factor.
    /// This funktion is added to the InputManager.
    /// </summary>
    /// <param name="factor">The zoom factor depending on the touch distance.</param>
    private void Zoom(float factor)
    {
        if (isActive)
        {
            // The factor is clamped to -10 through 10 so a sudden pinch jump cannot move the
            // camera far.
            if (factor > 10f)
            {
                factor = 10f;
            }
            if (factor < -10f)
            {
                factor = -10f;
            }

            // Zooming out is blocked at or above ZoomMax and zooming in at or below ZoomMin; a
            // single step can still overshoot the limit.
            if (!(transform.position.y >= ZoomMax && factor < 0f))
            {
                if (!(transform.position.y <= ZoomMin && factor > 0f))
                {
                    isInAction = true;
                    transform.position += Camera.main.transform.forward * factor * ZoomSensitivity;
                }
            }
        }
    }

    private void Release(Vector3 pos)
    {
        lastPosition = null;
        isInAction = false;
    }

    /// <summary>
    /// Calculates the move speed depending on the actual zoom factor.
    /// </summary>
    /// <returns>Returns the move speed.</returns>
    private float GetMoveSpeed()
    {
        // Speed grows with height: with ZoomMin 10 and ZoomMax 40, height 10 gives factor 1 and
        // height 40 gives 1.75.
        float distanceFactor = (transform.position.y - ZoomMin) / ZoomMax + 1;
        float speed = distanceFactor * MoveSensitivity;

        return speed;
    }

    /// <summary>
    /// Calculates the move area of the farm and snaps back if necessary.
    /// </summary>
    private void CheckForMoveArea()
    {
        // move area set?
        if (MoveArea != new Rect())
        {
            Vector3? currentView = null;

            if (!string.IsNullOrEmpty(RaycastMask))
            {
                RaycastHit raycastHit;
                int layerMask = 1 << LayerMask.NameToLayer(RaycastMask);

                if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out raycastHit, Mathf.Infinity, layerMask))
                {
                    currentView = raycastHit.point;
                }
            }
            else
            {
                currentView = transform.position;
            }

            if (currentView != null)
            {
                // outside left line
                if (currentView.Value.x < MoveArea.xMin)
                {
                    // The camera is shifted by the distance the viewed point is outside, putting
                    // the view back on the edge.
                    transform.position += new Vector3(MoveArea.xMin - currentView.Value.x, 0f, 0f);
                }
        
                // outside right line                
                if (currentView.Value.x > MoveArea.xMax)
                {
                    transform.position += new Vector3(MoveArea.xMax - currentView.Value.x, 0f, 0f);
                }

                // outside bottom line
                if (currentView.Value.z < MoveArea.yMin)
                {
                    transform.position += new Vector3(0f, 0f, MoveArea.yMin - currentView.Value.z);
                }

                // outside top line
                if (currentView.Value.z > MoveArea.yMax)
                {
                    transform.position += new Vector3(0f, 0f, MoveArea.yMax - currentView.Value.z);
                }
            }
        }
    }

    private IEnumerator MoveToPositionCoroutine(Vector3? position, Quaternion? rotation, float time)
    {
        // Input is disabled for the animation so drags cannot fight it; it is re-enabled at the
        // end if it was on before this animation or a stopped one it replaces.
        isActiveAfterMove |= isActive;
        SetActive(false);

        float timer = 0f;
        // Speeds are fixed from the start distances so position and rotation both finish after the
        // given time.
        float speed = Vector3.Distance(transform.position, position ?? transform.position) / time;
        float rotationSpeed = Quaternion.Angle(transform.rotation, rotation ?? transform.rotation) / time;

        // The loop runs one frame past time, which lets MoveTowards and RotateTowards reach the
        // target exactly.
        while (timer <= time)
        {
            timer += Time.deltaTime;

            if (rotation != null)
            {
                isInAction = true;
                transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation.Value, rotationSpeed * Time.deltaTime);
            }

            if (position != null)
            {
                isInAction = true;
                transform.position = Vector3.MoveTowards(transform.position, position.Value, speed * Time.deltaTime);
            }

            yield return null;
        }

        // Stopping this coroutine from outside skips these lines, leaving the controller inactive
        // until SetActive(true) is called.
        if (isActiveAfterMove)
        {
            SetActive(true);
        }
        isActiveAfterMove = false;
        isInAction = false;
    }

    private IEnumerator RotateAroundCoroutine(float speed, Vector3 position)
    {
        while (true)
        {
            // The rotation pauses while the controller is inactive, for example during a
            // MoveToPoint animation.
            if (isActive)
            {
                isInAction = true;
                this.transform.RotateAround(position, new Vector3(0f, 1f, 0f), speed * Time.deltaTime);
            }

            yield return null;
        }
    }
}
