using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// This class represents the main manager of all buildings.
/// It holds all needed information for the buildings and has access to all buildings.
/// </summary>
public class BuildingManager : MonoBehaviour
{
    /// <summary>
    /// <para>Simple implementation of the singleton pattern.</para> 
    /// Only one instance of this class is allowed at the same time.
    /// </summary>
    private static BuildingManager instance;

    /// <summary>
    /// <para>A class that combines all needed properties for a building.</para> 
    /// This class will be typecasted to JSON or binary.
    /// </summary>
    [Serializable]
    public class BuildingData
    {
        /// <summary>
        /// <para>The ID of the building.</para> 
        /// Needed to find the right building in the database and to make changes.
        /// </summary>
        public int? ID;

        /// <summary>
        /// <para>The name of the family.</para> 
        /// Displayed in the building information menu.
        /// </summary>
        public string Name;

        /// <summary>
        /// <para>The x and z coordinate (y = 2d-x-value, x = 2d-y-value).</para> 
        /// </summary>
        public Vector2 Coords;

        /// <summary>
        /// <para>The rotation of the building.</para> 
        /// 0 = 0°, 1 = 90°, 2 = 180°, 3 = 270°.  
        /// </summary>
        public int Rotation;

        /// <summary>
        /// The level of the family. This is an optional parameter.
        /// </summary>
        public int Level;

        /// <summary>
        /// The type of the building. This determins what special building it is.
        /// </summary>
        public int Type;

        /// <summary>
        /// The x and z size of the building.
        /// </summary>
        public Vector2 Size;

        /// <summary>
        /// Calculates the needed size for rotated buildings.
        /// </summary>
        public Vector2 SizeWithRotation
        {
            get
            {
                // A rotation of 1 or 3 (90° or 270°) swaps the footprint, so a 2x3 building
                // occupies 3x2; 0 and 2 keep the size as stored.
                return Rotation == 1 || Rotation == 3 ? new Vector2(Size.y, Size.x) : Size;
            }
        }
    }

    public Transform BuildingParent;                // the parent for building-instances

    public List<Color> BuildingColors;              // for animals

    public AudioClip NewBuildingSound; 
    [SerializeField] private AudioClip destructionSound;                    // audioclip for building destruction
    [SerializeField] private AudioClip sellBuildingSound;                    // audioclip for selling building

    [SerializeField] private GameObject buildingGroundTilePrefab;          // the one that is shown when building mode is active and a tile is below the mouse

    [SerializeField] private List<GameObject> buildingArrows;                   // the arrows beneath a selected building

    [SerializeField] private GameObject particleBuildingMove;              // particle new placement
    [SerializeField] private GameObject particleBuildingBuy;              // particle new placement
    [SerializeField] private GameObject animationBuildingDestroy;           // animation Prefab

    private readonly List<Building> buildings = new List<Building>();            // a list of all buildings
    private static Action<Building> onWakeup;

    /// <summary>
    /// These static accessors go through the instance set in Awake, so they throw if used before
    /// any BuildingManager has woken.
    /// </summary>
    public static List<Building> Buildings
    {
        get { return instance.buildings; }
    }

    public static List<Color> Colors
    {
        get { return instance.BuildingColors; }
    }

    /// <summary>
    /// The placement grid is fixed at 50 by 50 cells; GetAllFreePositions scans every cell of it.
    /// </summary>
    public static Vector2 AreaSize
    {
        get { return new Vector2(50, 50); }
    }

    public static GameObject BuildingGroundTilePrefab
    {
        get { return instance.buildingGroundTilePrefab; }
    }

    public static List<GameObject> BuildingArrows
    {
        get { return instance.buildingArrows; }
    }

    /// <summary>
    /// Calls the Select method of the selected building.
    /// </summary>
    public static void Select()
    {
        (GameManager.SelectedBuilding as BuildingMoveable).Select();
    }

    /// <summary>
    /// Calls the Translate method of the selected building.
    /// </summary>
    /// <param name="pos">The position where the building will be.</param>
    public static void Translate(Vector2 pos)
    {
        (GameManager.SelectedBuilding as BuildingMoveable).Translate(pos);
    }

    /// <summary>
    /// Calls the Cancel method of the selected building.
    /// </summary>
    public static void Cancel()
    {
        // Cancel is only forwarded when a building is selected and carries a BuildingMoveable, so
        // it can be called with nothing selected.
        if (GameManager.SelectedBuilding && GameManager.SelectedBuilding.GetComponent<BuildingMoveable>())
        {
            (GameManager.SelectedBuilding as BuildingMoveable).Cancel();
        }
    }

    public static void Place()
    {
        if (!GameManager.SelectedBuilding)
        {
            return;
        }

        BuildingMoveable selectedBuilding = (GameManager.SelectedBuilding as BuildingMoveable);

        // Placement happens only if the current coordinates and rotated footprint pass the
        // validity check, otherwise the building stays selected where it is.
        if (BuildingMoveable.IsValidPosition(selectedBuilding.Data.Coords, selectedBuilding.Data.SizeWithRotation, selectedBuilding))
        {
            Instantiate(instance.particleBuildingMove, selectedBuilding.transform.position, Quaternion.identity);
            selectedBuilding.Place();
        }
    }

    /// <summary>
    /// Calls the Rotate method of the selected building.
    /// </summary>
    public static void Rotate()
    {
        (GameManager.SelectedBuilding as BuildingMoveable).Rotate();
        // Rotating immediately tries to place, so a rotation that fits is committed and one that
        // collides leaves the building unplaced.
        Place();
    }

    /// <summary>
    /// Calls the Delete method of the selected building.
    /// </summary>
    public static void Delete()
    {
        // Cancel runs first so the selected building reverts any pending move before it is
        // deleted.
        BuildingManager.Cancel();

        AudioManager.PlaySound(instance.destructionSound, 1f);
        // The sell sound is delayed by one second so it follows the destruction sound rather than
        // overlapping it.
        AudioManager.PlaySound(instance.sellBuildingSound, 1f, 1f);

        (GameManager.SelectedBuilding as BuildingMoveable).Delete();
        // The selected building is still referenced here, so this must run after Delete and before
        // the selection is cleared elsewhere.
        BuildingManager.RemoveBuildingInDisplay(GameManager.SelectedBuilding);
    }

    /// <summary>
    /// <para>This method creates the buildings with a list of building information.</para> 
    /// This list is firstly loaded from the server database.
    /// </summary>
    /// <param name="buildingData">The building information list from the server.</param>
    public static void InstantiateBuildings(List<BuildingData> buildingData)
    {
        foreach (BuildingData data in buildingData)
        {
            InstantiateBuildings(data);
        }
    }

    public static void InstantiateBuildings(BuildingData data)
    {
        // Type 1 is the main building: it reuses the existing BuildingMain instance instead of
        // loading a prefab.
        if (data.Type == 1)
        {
            Building newMainBuilding = BuildingMain.Instance;
            newMainBuilding.Initialize(data);
            instance.buildings.Add(newMainBuilding);
        }
        else
        {
            // Any other type is loaded from Resources by its type number; an unknown type yields
            // no building and is silently skipped.
            instance.InstantiateBuilding(data);
        }
        
    }

    /// <summary>
    /// <para>This method creates a new building after the buy process.</para> 
    /// It sets the building active in the building mode. Thereafter it gets placed.
    /// </summary>
    /// <param name="data">The building information of the new placed building.</param>
    public static void PlaceBuildingFromShop(BuildingData data)
    {
        Vector2? newPosition = null;

        // check for a free position
        RaycastHit raycastHit;
        int layerMask = 1 << LayerMask.NameToLayer("Floor");

        // The ray goes along the camera's view direction onto the Floor layer, so the search
        // starts from the point the player is looking at.
        if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out raycastHit, Mathf.Infinity, layerMask))
        {
            // The nearest free cell is searched with the rotated size, so a rotation already set
            // on the data is respected.
            newPosition = instance.GetNearestFreePosition(new Vector2(raycastHit.point.x, raycastHit.point.z), data.SizeWithRotation);
        }

        if (newPosition != null)
        {
            data.Coords = newPosition.Value;

            // The name comes from the shop entry being bought when one is open; otherwise the
            // server-supplied name is kept.
            if (ShopManager.ActualShopEntry != null)
            {
                data.Name = ShopManager.ActualShopEntry.Name;
            }

            // This cast yields null if the prefab for the type is missing or is not a
            // BuildingMoveable, and the following calls would then fail.
            BuildingMoveable building = instance.InstantiateBuilding(data) as BuildingMoveable;

            GameManager.OpenBuildMenu();
            GameManager.BuildModeSelect(building);
            (GameManager.SelectedBuilding as BuildingMoveable).Translate(data.Coords);
            (GameManager.SelectedBuilding as BuildingMoveable).Place();
            // Select, translate and place must precede LateStart so the building initialises at
            // its final position.
            GameManager.SelectedBuilding.LateStart();
            NetworkRequests.GetFarmOverview();

            // Three copies of the sound with staggered delays (0, 0.75 to 1.25 and 1.5 to 2
            // seconds) and pitch between 0.9 and 1.0 make a layered placement effect.
            AudioManager.PlaySound(instance.NewBuildingSound, 0f, 0.9f + Random.value * 0.1f);
            AudioManager.PlaySound(instance.NewBuildingSound, 0.75f + Random.value * 0.5f, 0.9f + Random.value * 0.1f);
            AudioManager.PlaySound(instance.NewBuildingSound, 1.5f + Random.value * 0.5f, 0.9f + Random.value * 0.1f);

            CameraController.CenterOnPoint(newPosition.Value, 1f);

            var particle = Instantiate(instance.particleBuildingBuy, GameManager.SelectedBuilding.transform.position, Quaternion.identity) as GameObject;
            // Parenting the particle to the building makes it follow the building if it is moved.
            particle.transform.parent = GameManager.SelectedBuilding.transform;
        }
        else
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("popup_noFreePosition"), TranslationManager.GetTranslation("Okay"));
            // The server is told when no free cell exists so it can handle the purchase that could
            // not be placed.
            NetworkRequests.InformServerThatThereIsNoSpaceToPlace();
        }
    }

    public static void RemoveBuildingInDisplay(Building building, bool playAnimation = true)
    {
        // remove selection arrows from building
        foreach (var item in BuildingArrows)
        {
            // The arrows are moved under the main building before removal so they are not
            // destroyed along with the removed building.
            item.transform.SetParent(BuildingMain.Instance.transform);
            item.SetActive(false);
        }   

        instance.buildings.Remove(building);

        if (playAnimation)
        {
            // play animation and then destroy
            var newAnimationSlot = Instantiate(instance.animationBuildingDestroy, building.transform.position, Quaternion.identity) as GameObject;
            // Reparenting into the animation's first child lets the destroy animation carry the
            // building's visuals.
            building.transform.parent = newAnimationSlot.transform.GetChild(0);
        }

        // This destroys the Building component, not its GameObject, so the model stays in the
        // scene under the animation object.
        Destroy(building);
    }

    public static void ChangeBuilding(int buildingID, int newType)
    {
        // Find returns null for an unknown ID, which makes the next line throw.
        Building matchBuilding = Buildings.Find(obj => (obj.Data.ID == buildingID));
        BuildingData buildingData = matchBuilding.Data;

        RemoveBuildingInDisplay(matchBuilding);

        // The same data object is reused with a new type, so ID, coordinates and rotation carry
        // over to the replacement.
        buildingData.Type = newType;

        InstantiateBuildings(buildingData);

        if (GameManager.ActualGameState != GameManager.GameState.Overview)
        {
            // close open windows
            GameManager.CloseOpenWindow();
        }
    }

    /// <summary>
    /// Executes the LateStart method of all buildings. 
    /// </summary>
    public static void ExecuteLateStart()
    {
        instance.buildings.ForEach(obj => obj.LateStart());
    }

    public static bool IsBlockedForAnimals(Vector3 pos)
    {
        // food pyramid
        if (pos.x > 2.1f && pos.x < 3.9f && pos.z > 3.1f && pos.z < 4.9f)
        {
            return true;
        }

        // Obstacles, decorations, trees and fields never block animals; other buildings block a
        // point inside their footprint shrunk by 0.25 on each side. For a 4 wide building at x 10,
        // points with x from 10.25 to 13.75 are blocked.
        return Buildings.Exists(
            obj => 
                !(obj is BuildingObstacle) && 
                !(obj is BuildingDecoration) && 
                !(obj is BuildingTree) && 
                !(obj is BuildingField) && 
                Mathf.Abs(pos.x - obj.Data.Coords.x - obj.Data.SizeWithRotation.x * 0.5f) <= obj.Data.SizeWithRotation.x * 0.5f - 0.25f &&
                Mathf.Abs(pos.z - obj.Data.Coords.y - obj.Data.SizeWithRotation.y * 0.5f) <= obj.Data.SizeWithRotation.y * 0.5f - 0.25f);
    }

    public static void GetDeleteRefundAmount()
    {
        // ID.Value throws if the selected building has not yet received an ID from the server.
        NetworkRequests.GetDestroyBuildingRefundAmount(GameManager.SelectedBuilding.Data.ID.Value);
    }

    public static void GetDeleteRefundAmountCallback(int refundMoney, int refundDiamonds)
    {
        (GameManager.GetGUIElement(typeof(GUIDeleteBuilding)) as GUIDeleteBuilding).Initialize(refundMoney, refundDiamonds, GUIDeleteBuilding.DeleteType.Building);
    }

    private void Awake() 
	{
		// Whichever instance wakes last becomes the singleton; no duplicate check is made.
		instance = this;
	}

    private Building InstantiateBuilding(BuildingData data)
    {
        GameObject typePrefab = Resources.Load("Buildings/Building_" + data.Type) as GameObject;

        if (typePrefab != null)
        {
            GameObject newBuilding = Instantiate(typePrefab) as GameObject;
            newBuilding.transform.parent = instance.BuildingParent;
            Building newBuildingComponent = newBuilding.GetComponent<Building>();

            newBuildingComponent.Initialize(data);
            instance.buildings.Add(newBuildingComponent);

            return newBuildingComponent;
        }

        return null;
    }

    private Vector2? GetNearestFreePosition(Vector2 nearToPos, Vector2 buildingSize)
    {
        List<Vector2> list = GetAllFreePositions(buildingSize);

        // Returns null rather than a position when the grid holds no valid cell for this size.
        if (list == null || list.Count == 0)
        {
            return null;
        }

        Vector2 nearest = list[0];

        foreach (var item in list)
        {
            // Ties keep the earlier cell, so the scan order of x then z decides between equally
            // near cells.
            if (Vector2.Distance(item, nearToPos) < Vector2.Distance(nearest, nearToPos))
            {
                nearest = item;
            }
        }

        return nearest;
    }

    private List<Vector2> GetAllFreePositions(Vector2 buildingSize)
    {
        List<Vector2> list = new List<Vector2>();

        // Every cell is checked, so the cost is 2500 validity tests per search regardless of
        // building size.
        for (int x = 0; x < AreaSize.x; x++)
        {
            for (int z = 0; z < AreaSize.y; z++)
            {
                Vector2 pos = new Vector2(x, z);
                
                if (BuildingMoveable.IsValidPosition(pos, buildingSize))
                {
                    list.Add(pos);
                }
            }
        }

        return list;
    }
}
