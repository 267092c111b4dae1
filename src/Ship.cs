/*
 * Moves a ship along two waypoint paths with a small state machine. Arrive places it at the first
 * arrive waypoint, steers it through the rest and anchors it at the last one. Leave steers from
 * the first leave waypoint to the last and then hides the ship. Moving shows the move objects with
 * animator speed 1, while idling shows idle objects that grow back from a scale of 0.7 to 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Ship : MonoBehaviour
{
    private enum ShipState
    {
        Nothing,
        Idle,
        Arrive,
        Leave
    }

    [SerializeField]
    private Animator animator;
    [SerializeField]
    private List<Transform> arriveWaypoints;
    [SerializeField]
    private List<Transform> leaveWaypoints;
    [SerializeField]
    private List<GameObject> objectsIdle;
    [SerializeField]
    private List<GameObject> objectsMove;
    [SerializeField]
    private List<GameObject> objectsMoney;
    [SerializeField]
    private List<GameObject> objectsCargo;

    /// <summary>
    /// The default value Nothing makes Update do nothing until Arrive, Leave or Anchor is called.
    /// </summary>
    private ShipState shipState;
    private int waypointIndex;
    private Transform trans;

    private void Awake()
    {
        trans = transform;
    }

    public void Arrive()
    {
        gameObject.SetActive(true);
        trans.position = arriveWaypoints[0].position;
        // Index 0 is the spawn point, so steering starts toward index 1.
        waypointIndex = 1;
        shipState = ShipState.Arrive;
        Move();

        objectsMoney.ForEach(obj => obj.SetActive(true));
        objectsCargo.ForEach(obj => obj.SetActive(false));
    }

    public void Leave(bool withCargo)
    {
        // Leaving starts from wherever the ship is and heads toward leaveWaypoints[0].
        waypointIndex = 0;
        shipState = ShipState.Leave;
        Move();

        objectsMoney.ForEach(obj => obj.SetActive(!withCargo));
        objectsCargo.ForEach(obj => obj.SetActive(withCargo));
    }

    public void Anchor()
    {
        gameObject.SetActive(true);
        shipState = ShipState.Idle;
        Idle();

        objectsMoney.ForEach(obj => obj.SetActive(true));
        objectsCargo.ForEach(obj => obj.SetActive(false));
    }

    public void AtHome()
    {
        // Calls made during Leave are ignored, so a leaving ship hides only after it reaches its
        // last leave waypoint.
        if (shipState != ShipState.Leave)
            gameObject.SetActive(false);
    }

    private void Idle()
    {
        objectsIdle.ForEach(obj => obj.SetActive(true));
        // The idle objects start at 0.7 scale and Update grows them by 0.1 per second, taking
        // about 3 seconds to reach 1.
        objectsIdle.ForEach(obj => obj.transform.localScale = Vector3.one * 0.7f);
        objectsMove.ForEach(obj => obj.SetActive(false));

        animator.SetFloat("speed", 0);
    }

    private void Move()
    {
        objectsIdle.ForEach(obj => obj.SetActive(false));
        objectsMove.ForEach(obj => obj.SetActive(true));

        animator.SetFloat("speed", 1);
    }

    private void Update()
    {
        switch (shipState)
        {
            case ShipState.Arrive:
                // Coming within 0.3 units counts as reaching the waypoint.
                if (Vector3.Distance(trans.position, arriveWaypoints[waypointIndex].position) > 0.3f)
                    Move(arriveWaypoints[waypointIndex].position);
                else if (waypointIndex + 1 < arriveWaypoints.Count)
                    waypointIndex++;
                else Anchor();
                break;
            case ShipState.Leave:
                if (Vector3.Distance(trans.position, leaveWaypoints[waypointIndex].position) > 0.3f)
                    Move(leaveWaypoints[waypointIndex].position);
                else if (waypointIndex + 1 < leaveWaypoints.Count)
                    waypointIndex++;
                else
                {
                    // The state is set to Nothing first, so that AtHome's check passes and the
                    // ship is hidden.
                    shipState = ShipState.Nothing;
                    AtHome();
                }
                break;
            case ShipState.Idle:
                // Anchor can be called without an arrival, so the ship snaps to the last arrive
                // waypoint facing a yaw of 86.5 degrees.
                if (Vector3.Distance(trans.position, arriveWaypoints[arriveWaypoints.Count - 1].position) > 0.3f)
                {
                    trans.position = arriveWaypoints[arriveWaypoints.Count - 1].position;
                    trans.eulerAngles = new Vector3(0, 86.5f, 0);
                }

                foreach (GameObject obj in objectsIdle)
                {
                    if (obj.transform.localScale.x < 1)
                        obj.transform.localScale += Vector3.one * Time.deltaTime * 0.1f;
                }
                break;
        }
    }

    private void Move(Vector3 pos)
    {
        Quaternion lookRot = Quaternion.LookRotation(pos - trans.position);

        // Each frame turns a fraction of the remaining angle and stops turning once within 0.1
        // degrees.
        if (Quaternion.Angle(trans.rotation, lookRot) > 0.1f)
            trans.rotation = Quaternion.Slerp(trans.rotation, lookRot, Time.deltaTime * 0.5f);

        // Moves 0.7 units per second along its own heading, so the path curves toward the waypoint
        // instead of going straight.
        trans.Translate(Vector3.forward * Time.deltaTime * 0.7f);
    }
}
