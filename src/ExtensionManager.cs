using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the land extensions: the plots of the farm, which of them the player owns, and the
/// Extension objects that show them.
/// </summary>
public class ExtensionManager : MonoBehaviour
{
    #region Classes

    public class ExtensionData
    {
        public int ID;
        /// <summary> First cell of the plot; y is the world z. </summary>
        public Vector2 StartPos;
        public Vector2 Size;
        public bool Owned;
        public bool Purchasable;
        public int RuinIndex;
        /// <summary> The plots beside this one by side: 0 north, 1 east, 2 south, 3 west; null where there is none. </summary>
        public List<ExtensionData> Neighbours;

        /// <summary> First cell past the plot (exclusive). </summary>
        public Vector2 EndPos { get { return StartPos + Size; } }

        public bool HasOwnedNeighbour { get { return Neighbours.Exists(obj => obj != null && obj.Owned); } }
    }

    #endregion

    #region Instance

    private static ExtensionManager instance;

    [SerializeField]
    private Extension extensionPrefab;

    /// <summary> The plot whose price the extension menu shows. </summary>
    private Extension selectedExtension;

    #endregion

    #region Properties

    public static List<Extension> Extensions { get; private set; }

    #endregion

    #region Functions

    private void Awake()
    {
        instance = this;
        Extensions = new List<Extension>();
    }

    /// <summary>
    /// Builds the plots. The server sends only their start cells; the plots tile the farm in a
    /// grid, so their size is the grid step (a lone plot covers the whole farm).
    /// </summary>
    public static void SetArea(List<ExtensionData> areas)
    {
        float stepX = GetGridStep(areas.ConvertAll(obj => obj.StartPos.x));
        float stepY = GetGridStep(areas.ConvertAll(obj => obj.StartPos.y));
        Vector2 size = (stepX == 0 && stepY == 0) ? BuildingManager.AreaSize : new Vector2(stepX == 0 ? stepY : stepX, stepY == 0 ? stepX : stepY);

        foreach (ExtensionData area in areas)
        {
            area.Size = size;
            area.Neighbours = new List<ExtensionData>()
            {
                areas.Find(obj => obj.StartPos.x == area.StartPos.x && obj.StartPos.y == area.StartPos.y + size.y),
                areas.Find(obj => obj.StartPos.x == area.StartPos.x + size.x && obj.StartPos.y == area.StartPos.y),
                areas.Find(obj => obj.StartPos.x == area.StartPos.x && obj.StartPos.y == area.StartPos.y - size.y),
                areas.Find(obj => obj.StartPos.x == area.StartPos.x - size.x && obj.StartPos.y == area.StartPos.y)
            };
        }

        Extensions.ForEach(obj => Destroy(obj.gameObject));
        Extensions.Clear();

        foreach (ExtensionData area in areas)
        {
            Extension extension = ((GameObject)Instantiate(instance.extensionPrefab.gameObject)).GetComponent<Extension>();
            extension.transform.parent = instance.transform;
            extension.Initialize(area);
            Extensions.Add(extension);
        }

        Extensions.ForEach(obj => obj.SetAppearance());
    }

    /// <summary>
    /// The smallest distance between two different values, 0 when all are equal.
    /// </summary>
    private static float GetGridStep(List<float> values)
    {
        float step = 0;

        foreach (float a in values)
        {
            foreach (float b in values)
            {
                if (a > b && (step == 0 || a - b < step))
                {
                    step = a - b;
                }
            }
        }

        return step;
    }

    /// <summary>
    /// Inside any plot, owned or not.
    /// </summary>
    public static bool IsInArea(Vector3 position)
    {
        return Extensions.Exists(obj => IsInside(obj.Data, position));
    }

    public static bool IsInOwnArea(Vector3 position)
    {
        return Extensions.Exists(obj => obj.Data.Owned && IsInside(obj.Data, position));
    }

    private static bool IsInside(ExtensionData data, Vector3 position)
    {
        return position.x >= data.StartPos.x && position.x < data.EndPos.x && position.z >= data.StartPos.y && position.z < data.EndPos.y;
    }

    /// <summary>
    /// A bought plot: it is shown owned, the walls of all plots are set again, the wild animals
    /// leave it, and obstacles on the plots now beside owned land show.
    /// </summary>
    public static void NewArea(int extensionID)
    {
        Extension extension = Extensions.Find(obj => obj.Data.ID == extensionID);
        extension.Show();

        Extensions.ForEach(obj => obj.SetAppearance());

        AmbientAnimalManager.DeleteAnimalsInExtension(extension.Data);

        BuildingManager.Buildings.ForEach(obj => obj.ChangeState(Building.BuildingActionState.Extend));
    }

    /// <summary>
    /// The build grid shows on owned land only.
    /// </summary>
    public static void SetBuildMode(bool buildModeActive)
    {
        Extensions.ForEach(obj => obj.SetBuildMode(buildModeActive && obj.Data.Owned));
    }

    public static void InitializeExtensionMenuRequest(Extension extension)
    {
        instance.selectedExtension = extension;

        NetworkRequests.GetExtensionPrice();
    }

    public static void InitializeExtensionMenu(int money, List<ProductionManager.Item> items, int coins)
    {
        GameManager.OpenExtensionMenu();

        ((GUIExtensionMenu)GameManager.GetGUIElement(typeof(GUIExtensionMenu))).Initialize(items, money, coins);
    }

    public static void BuyAreaRequest()
    {
        NetworkRequests.BuyExtension(instance.selectedExtension.Data.ID);
    }

    #endregion
}
