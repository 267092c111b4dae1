/*
 * Turns its object continuously about its own axes at the serialized rate per second, scaling each
 * axis by frame time so the speed does not depend on the frame rate.
 */
using UnityEngine;

/// <summary>
/// Simple class for a useful fanarm rotation.
/// </summary>
public class AutomaticFullRotation : MonoBehaviour
{
    #region Fields
    [SerializeField]
    private Vector3 rotationPerSecond;
    private Transform trans;
    #endregion

    #region MonoBehaviour

    void Awake()
    {
        trans = transform;
    }

	void Update () 
    {
        trans.Rotate(rotationPerSecond.x * Time.deltaTime, rotationPerSecond.y * Time.deltaTime, rotationPerSecond.z * Time.deltaTime);
	}
    #endregion
}
