/*
 * Represents one land extension tile, driven by an ExtensionManager.ExtensionData record.
 * Initialize places the tile at the centre of its rectangle and stores the data. SetAppearance
 * then chooses floor, forest or clickable state from ownership and neighbours and sets a wall and
 * buy button per side. One frame later it places the corner edges and lines from those walls.
 * IsEnabled reads and writes the BoxCollider's enabled flag, which is how a tile becomes
 * clickable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Extension : MonoBehaviour
{
    public GameObject FloorObject;
    public GameObject BuildModeObject;
    public GameObject ForestObject;
    public List<GameObject> WallObjects;
    public List<GameObject> ExtensionButtons;
    public List<GameObject> EdgeObjects;
    public List<GameObject> LineObjects;

    public ExtensionManager.ExtensionData Data { get; set; }

    public bool IsEnabled
    {
        get
        {
            return GetComponent<BoxCollider>().enabled;
        }
        set
        {
            GetComponent<BoxCollider>().enabled = value;
        }
    }

    public void Initialize(ExtensionManager.ExtensionData data)
    {
        // Position is StartPos plus half of Size; for example StartPos (10,4) and Size (6,6) give
        // x 13 and z 7, just below ground height.
        transform.position = new Vector3(data.StartPos.x + data.Size.x/2, -0.01f, data.StartPos.y + data.Size.y/2);
        gameObject.layer = LayerMask.NameToLayer("Building");
        // The integer Random.Range excludes 4, so the forest yaw is 0, 90, 180 or 270 degrees.
        ForestObject.transform.eulerAngles = new Vector3(270, 90*UnityEngine.Random.Range(0,4),0);

        Data = data;
    }

    public void SetAppearance()
    {
        if (Data.Owned)
        {
            IsEnabled = false;
            FloorObject.SetActive(true);
            ForestObject.SetActive(false);
        }
        else if (Data.Neighbours.Exists(obj => obj != null && obj.Owned))
        {
            // An unowned tile that touches an owned one becomes clickable only if it is
            // purchasable.
            IsEnabled = Data.Purchasable;
            FloorObject.SetActive(false);
            ForestObject.SetActive(false);
        }
        else
        {
            IsEnabled = false;
            FloorObject.SetActive(false);
            // Distant unowned tiles show forest only when RuinIndex is 0.
            ForestObject.SetActive(Data.RuinIndex == 0);
        }

        // The four sides share one index across Neighbours, WallObjects and ExtensionButtons.
        for (int i = 0; i < 4; i++)
        {
            SetWallForPosition(i);
        }

        StartCoroutine(SetEdges());
    }

    private IEnumerator SetEdges()
    {
        // Edges are set a frame after the walls, and they read those walls' activeSelf.
        yield return null;

        for (int i = 0; i < 4; i++)
        {
            SetEdgeForPosition(i);
        }
    }

    private void SetWallForPosition(int wallID)
    {
        // The tile with ID 1 never gets walls, buttons, edges or lines.
        if (Data.Owned && Data.ID != 1)
        {
            ExtensionManager.ExtensionData neighbour = Data.Neighbours[wallID];

            // A wall shows toward a missing or unowned neighbour, and a buy button shows only
            // toward an existing, unowned, purchasable one.
            WallObjects[wallID].SetActive(neighbour == null || !neighbour.Owned);
            ExtensionButtons[wallID].SetActive(neighbour != null && !neighbour.Owned && neighbour.Purchasable);
            return;
        }

        WallObjects[wallID].SetActive(false);
        ExtensionButtons[wallID].SetActive(false);
    }

    private void SetEdgeForPosition(int edgeID)
    {
        if (Data.Owned && Data.ID != 1)
        {
            // Edge i is the corner between side i and the next side, wrapping from 3 back to 0.
            int sideID = (edgeID == 3 ? 0 : edgeID + 1);

            // When both adjoining walls are up, the corner gets both the edge piece and the line.
            if (WallObjects[edgeID].activeSelf && WallObjects[sideID].activeSelf)
            {
                EdgeObjects[edgeID].SetActive(true);
                LineObjects[edgeID].SetActive(true);
            }
            else if (Data.Neighbours[sideID] != null && 
                Data.Neighbours[sideID].Owned && 
                (Data.Neighbours[edgeID] == null || !Data.Neighbours[edgeID].Owned) && 
                (Data.Neighbours[sideID].Neighbours[edgeID] == null || !Data.Neighbours[sideID].Neighbours[edgeID].Owned))
            {
                // Only a line is drawn when the next side's neighbour is owned but neither this
                // side's neighbour nor the diagonal tile beyond it is owned.
                LineObjects[edgeID].SetActive(true);
                EdgeObjects[edgeID].SetActive(false);
            }
            else
            {
                EdgeObjects[edgeID].SetActive(false);
                LineObjects[edgeID].SetActive(false);
            }
        }
        else
        {
            EdgeObjects[edgeID].SetActive(false);
            LineObjects[edgeID].SetActive(false);
        }
    }

    public void Show()
    {
        IsEnabled = false;
        FloorObject.SetActive(true);
        ForestObject.SetActive(false); 
        // Walls and buttons are not refreshed here, so a SetAppearance call is needed for them to
        // change.
        Data.Owned = true;
    }

    public void SetBuildMode(bool buildModeActive)
    {
        BuildModeObject.SetActive(buildModeActive);
    }
}
