/*
 * Lets a placed building be picked up, dragged, rotated and then either placed or put back. Select
 * lifts it, shows a tinted ground tile and direction arrows, and remembers the current coordinates
 * and rotation. Translate and Rotate change the data, and Translate also retints the tile by
 * whether the footprint is free. Place stores the new spot as last valid and sends a move request,
 * while Cancel restores the remembered values and hides the helpers. IsValidPosition is static, so
 * it can be used without an instance.
 */
using System.Collections;
using System.Collections.Generic; // Dictionary
using System.Linq; // LINQ Queries

using UnityEngine;

public class BuildingMoveable : Building
{
    #region Enums & Structs



    #endregion

    #region Unity Editor

    public List<Transform> Models;

    #endregion

    #region Events




    #endregion

    #region Properties

    /// <summary>
    /// Coordinates and rotation saved by Select and Place, and restored by Cancel.
    /// </summary>
    private Vector2 lastValidPosition = Vector2.zero;
    private int lastValidRotation = 0;

    private GameObject groundTile;
    /// <summary>
    /// Set by Select and cleared by Cancel; the selection coroutine loops only while it is true.
    /// </summary>
    private bool chosen = false;

    #endregion

    #region Methods

    #region Unity Methods




    #endregion

    #region Custom Methods

    public override void Initialize(BuildingManager.BuildingData buildingData)
    {
        base.Initialize(buildingData);

        // Each building gets its own ground tile child, placed 0.025 below the building's origin,
        // scaled to the footprint size and hidden until Select shows it.
        groundTile = (GameObject)Instantiate(BuildingManager.BuildingGroundTilePrefab);
        groundTile.transform.parent = transform;
        groundTile.transform.localPosition = Vector3.zero - new Vector3(0, 0.025f, 0);
        groundTile.transform.localScale = buildingData.Size;
        groundTile.gameObject.SetActive(false);

        PlaceBuildingArrows(false);

        UpdateMaterials(BuildingManager.Colors[0]);
    }

    public void UpdateData(BuildingManager.BuildingData newData)
    {
        // The new data keeps the current position and rotation, so Place sends the unchanged spot.
        newData.Coords = data.Coords;
        newData.Rotation = data.Rotation;

        data = newData;
        Place();
    }

    public void Select()
    {
        PlayTween();
        // Raising the building to 0.1 marks it as lifted; Place and Cancel set the height back to
        // 0.
        transform.position = new Vector3(transform.position.x, 0.1f, transform.position.z);

        lastValidPosition = data.Coords;
        lastValidRotation = data.Rotation;

        groundTile.gameObject.SetActive(true);

        PlaceBuildingArrows(true);

        UpdateMaterials(BuildingManager.Colors[1]);

        // Cancel returns the object to the Building layer.
        gameObject.layer = LayerMask.NameToLayer("SelectedBuilding");

        chosen = true;
    }

    public void Translate(Vector2 pos)
    {
        // Coordinates change even when the spot is invalid; only the tile colour reports it, with
        // Colors[1] for free and Colors[2] for blocked.
        data.Coords = pos;
        UpdatePositionIngame();
        // Keeps the lifted height of 0.1 after the position update.
        transform.position = new Vector3(transform.position.x, 0.1f, transform.position.z);

        if (IsValidPosition(pos, data.SizeWithRotation, this))
        {
            UpdateMaterials(BuildingManager.Colors[1]);
        }
        else
        {
            UpdateMaterials(BuildingManager.Colors[2]);
        }
    }

    public void Place()
    {
        transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        lastValidPosition = data.Coords;
        lastValidRotation = data.Rotation;
        NetworkRequests.MoveBuilding(data.ID.Value, (int)data.Coords.x, (int)data.Coords.y, data.Rotation);
    }

    public void Rotate()
    {
        // Rotation cycles through 0 to 3 in quarter steps, so 3 wraps to 0.
        data.Rotation += 1;
        if (data.Rotation > 3)
        {
            data.Rotation = 0;
        }

        UpdatePositionIngame();
    }

    public void Cancel()
    {
        transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        gameObject.layer = LayerMask.NameToLayer("Building");
        groundTile.gameObject.SetActive(false);
        PlaceBuildingArrows(false);

        UpdateMaterials(BuildingManager.Colors[0]);

        // Restores the values saved by the last Select or Place.
        data.Coords = lastValidPosition;
        data.Rotation = lastValidRotation;
        UpdatePositionIngame();
        chosen = false;
    }

    public virtual void Delete()
    {
        // The finished display, if any, is removed before the destroy request is sent.
        if (finishedDisplay)
            ObjectInfoDisplayManager.DestroyDisplay(finishedDisplay);

        NetworkRequests.DestroyBuilding(data.ID.Value);
    }

    private void UpdateMaterials(Color color)
    {
        // Every material of the tile is tinted, and the array is assigned back to the renderer.
        Material[] mats = groundTile.renderer.materials;

        for (int i = 0; i < mats.Length; i++)
        {
            mats[i].color = color;
        }

        groundTile.renderer.materials = mats;
    }
    
    private void PlaceBuildingArrows(bool active)
    {
        for (int i = 0; i < BuildingManager.BuildingArrows.Count; i++)
        {
            GameObject arrow = BuildingManager.BuildingArrows[i];

            arrow.SetActive(active);

            if (active)
            {
                arrow.transform.parent = transform;
                // Arrow i faces 90*i degrees about Y and sits on one side of the footprint: arrow
                // 0 at +z by the rotated depth, 1 at +x by the rotated width, 2 at -z and 3 at -x.
                // Arrows past index 3 are parented and turned but keep their position.
                arrow.transform.eulerAngles = new Vector3(0, 90 * i, 0);
                switch (i)
                {
                    case 0:
                        {
                            arrow.transform.position = new Vector3(transform.position.x, 0, transform.position.z + data.SizeWithRotation.y);
                            break;
                        }
                    case 1:
                        {
                            arrow.transform.position = new Vector3(transform.position.x + data.SizeWithRotation.x, 0, transform.position.z);
                            break;
                        }
                    case 2:
                        {
                            arrow.transform.position = new Vector3(transform.position.x, 0, transform.position.z - data.SizeWithRotation.y);
                            break;
                        }
                    case 3:
                        {
                            arrow.transform.position = new Vector3(transform.position.x - data.SizeWithRotation.x, 0, transform.position.z);
                            break;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Fails when IsInArea rejects the footprint, or when any other building occupies one of its
    /// cells. The building passed in is skipped so it does not block itself, and with null every
    /// building counts. Each building's rotated footprint is walked cell by cell from its integer
    /// coordinates: one at (2,3) of size 2x2 covers x 2-3 and y 3-4, so pos (3,4) with size 1x1
    /// overlaps it.
    /// </summary>
    public static bool IsValidPosition(Vector2 pos, Vector2 size, Building building = null)
    {
        if (!IsInArea(pos, size))
        {
            return false;
        }

        return !BuildingManager.Buildings.Exists(obj =>
        {
            if (building == null || obj != building)
            {
                for (int x = (int)obj.Data.Coords.x; x < (int)obj.Data.Coords.x + (int)obj.Data.SizeWithRotation.x; x++)
                {
                    for (int y = (int)obj.Data.Coords.y; y < (int)obj.Data.Coords.y + (int)obj.Data.SizeWithRotation.y; y++)
                    {
                        if (x >= pos.x && x < pos.x + size.x &&
                            y >= pos.y && y < pos.y + size.y)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        });
    }
    #endregion

    #region Coroutines

    private IEnumerator ShowSelectedBuildingAnimationCoroutine()
    {
        // The timer starts at -1.5, giving a 1.5 second pause, then swings between 0 and 0.3,
        // reversing at each end. Inside that range the Y scale is 1 + timer*0.5/Size.x, e.g. 1.05
        // at timer 0.2 for width 2. The scale resets once chosen is cleared.
        float timer = -1.5f;
        float val = 1;
        while (chosen)
        {
            timer += Time.deltaTime * val;

            if (timer > 0 && timer < 0.3f)
            {
                transform.localScale = new Vector3(1, 1 + (timer * 0.5f) / data.Size.x, 1);
            }
            else if (timer < 0)
            {
                val = 1;
            }
            else if (timer > 0.3f)
            {
                val = -1;
            }
            
            yield return null;
        }
        transform.localScale = Vector3.one;
    }

    #endregion

    #endregion
}
