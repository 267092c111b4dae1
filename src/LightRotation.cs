using UnityEngine;

// I set the initial rotation to a random degree so that all of them don't
// start off pointing the same direction
public class LightRotation : MonoBehaviour
{
    void Awake()
    {
        // A random starting yaw between 0 and 360 degrees.
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, Random.value * 360, transform.eulerAngles.z);
    }

    /// <summary>
    /// At 10 degrees per second, a full turn takes 36 seconds.
    /// </summary>
    void Update()
    {
        // We make the light rotate about its Y axis and for every second its going to rotate 10 degrees
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y + 10 * Time.deltaTime, transform.eulerAngles.z);
    }
}
