using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the decoration types and the timers of the decorations on the farm: trees and bushes
/// (harvested), plain decorations (worked) and refillable decorations (worked a number of cycles,
/// then refilled for money).
/// </summary>
public class DecorationManager : MonoBehaviour
{
    #region Classes

    public class Decoration
    {
        public int BuildingID;
        /// <summary> Seconds until the next collect; at or below zero it can be collected. </summary>
        public float Duration;
    }

    public class TreeDecoration : Decoration
    {
        /// <summary> The fruit the tree drops. </summary>
        public int ItemID;
        /// <summary> Seconds elapsed since the last harvest. </summary>
        public float Started;
        public int CyclesRemaining;
    }

    public class RefillableDecoration : Decoration
    {
        /// <summary> Cycles used; at CyclesMax the decoration needs a refill. </summary>
        public int Cycles;
        public int CyclesMax;
    }

    public class DecorationType
    {
        public int ID;
        public int Exp;
        public int Amount;
        public int RefillMoneyCost;
        public List<DropChance> DropChances;
    }

    public class DropChance
    {
        public int ItemID;
        /// <summary> Percentage. </summary>
        public int Chance;
    }

    #endregion

    #region Properties

    public static List<Decoration> Decorations { get; private set; }
    public static List<DecorationType> DecorationTypes { get; private set; }

    #endregion

    #region Functions

    private void Awake()
    {
        Decorations = new List<Decoration>();
        DecorationTypes = new List<DecorationType>();
    }

    public static void InitializeDecorationTypes(List<DecorationType> decorationTypes)
    {
        DecorationTypes = decorationTypes;
    }

    /// <summary>
    /// A plain decoration.
    /// </summary>
    public static void AddDecoration(int buildingID, double time)
    {
        AddDecoration(new Decoration() { BuildingID = buildingID, Duration = (float)time });
    }

    /// <summary>
    /// A tree or bush; its fruit is the item whose recipe names the tree's building type.
    /// </summary>
    public static void AddDecoration(int buildingID, double time, double started, int cycles)
    {
        int type = BuildingManager.Buildings.Find(obj => obj.Data.ID == buildingID).Data.Type;

        AddDecoration(new TreeDecoration()
        {
            BuildingID = buildingID,
            Duration = (float)time,
            Started = (float)started,
            CyclesRemaining = cycles,
            ItemID = ProductionManager.Recipes.Find(obj => obj.BuildingID == type).Item.ID
        });
    }

    /// <summary>
    /// A refillable decoration.
    /// </summary>
    public static void AddDecoration(int buildingID, double time, int cycle, int maxCycles)
    {
        AddDecoration(new RefillableDecoration() { BuildingID = buildingID, Duration = (float)time, Cycles = cycle, CyclesMax = maxCycles });
    }

    /// <summary>
    /// A building keeps one entry: a new one replaces the old.
    /// </summary>
    private static void AddDecoration(Decoration decoration)
    {
        Decorations.RemoveAll(obj => obj.BuildingID == decoration.BuildingID);
        Decorations.Add(decoration);

        UpdateBuilding(decoration.BuildingID);
    }

    public static void OpenDecorationInfo(int buildingID)
    {
        Building building = BuildingManager.Buildings.Find(obj => obj.Data.ID == buildingID);

        ((GUIDecoration)GameManager.GetGUIElement(typeof(GUIDecoration))).Initialize(
            Decorations.Find(obj => obj.BuildingID == buildingID),
            DecorationTypes.Find(obj => obj.ID == building.Data.Type),
            building);
    }

    public static void CollectDecorationItemRequest(int buildingID)
    {
        CollectDecorationItemRequest(Decorations.Find(obj => obj.BuildingID == buildingID));
    }

    /// <summary>
    /// Only a ready decoration is collected, and a refillable one only while it has cycles left.
    /// Trees and bushes are harvested, refillable decorations and plain ones worked.
    /// </summary>
    public static void CollectDecorationItemRequest(Decoration decoration)
    {
        if (decoration.Duration > 0)
        {
            return;
        }

        if (decoration is TreeDecoration)
        {
            NetworkRequests.HarvestBush(decoration.BuildingID);
        }
        else if (decoration is RefillableDecoration)
        {
            RefillableDecoration refillableDecoration = (RefillableDecoration)decoration;

            if (refillableDecoration.Cycles < refillableDecoration.CyclesMax)
            {
                NetworkRequests.WorkRefillableDecoration(decoration.BuildingID);
            }
        }
        else
        {
            NetworkRequests.WorkDecoration(decoration.BuildingID);
        }
    }

    /// <summary>
    /// Restarts the timer with the cooldown, uses up a cycle and adds the dropped items.
    /// </summary>
    public static void CollectDecorationItemCallback(int buildingID, double cooldown, List<ProductionManager.Item> items)
    {
        Decoration decoration = Decorations.Find(obj => obj.BuildingID == buildingID);
        decoration.Duration = (float)cooldown;

        if (decoration is TreeDecoration)
        {
            ((TreeDecoration)decoration).Started = 0;
            ((TreeDecoration)decoration).CyclesRemaining--;
        }
        else if (decoration is RefillableDecoration)
        {
            ((RefillableDecoration)decoration).Cycles++;
        }

        items.ForEach(obj => ProductionManager.AddItemAmount(obj.ID, obj.Amount, buildingID));

        UpdateBuilding(buildingID);

        // The tree menu shows the remaining crops, so an open one is filled again.
        if (GameManager.ActualGameState == GameManager.GameState.Tree)
        {
            GameManager.GetGUIElement(typeof(GUITreeMenu)).Open();
        }
    }

    public static void RefillDecorationRequest(Decoration decoration)
    {
        NetworkRequests.RefillDecoration(decoration.BuildingID);
    }

    public static void RefillDecorationCallback(int buildingID, double ready, int cycle, int cycleMax)
    {
        RefillableDecoration decoration = (RefillableDecoration)Decorations.Find(obj => obj.BuildingID == buildingID);
        decoration.Duration = (float)ready;
        decoration.Cycles = cycle;
        decoration.CyclesMax = cycleMax;

        UpdateBuilding(buildingID);
    }

    /// <summary>
    /// Like productions, a tree is offered an instant finish only with more than 5 seconds left.
    /// </summary>
    public static void GetInstantFinishProductionCostRequest(TreeDecoration tree)
    {
        if (tree.Duration > 5)
        {
            NetworkRequests.GetInstantFinishCostForTree(tree.BuildingID);
        }
    }

    public static void GetInstantFinishProductionCostCallback(int cost, int buildingID)
    {
        if (cost > 0)
        {
            ((GUIFinishImmediately)GameManager.GetGUIElement(typeof(GUIFinishImmediately))).Initialize(cost, (TreeDecoration)Decorations.Find(obj => obj.BuildingID == buildingID));
        }
    }

    public static void InstantFinishProductionRequest(int diamondCost, TreeDecoration tree)
    {
        if (diamondCost <= GameManager.Player.Coins)
        {
            if (tree.Duration > 5)
            {
                NetworkRequests.InstantFinishTree(tree.BuildingID);
            }
        }
        else
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }
    }

    public static void InstantFinishProductionCallback(int buildingID)
    {
        TreeDecoration tree = (TreeDecoration)Decorations.Find(obj => obj.BuildingID == buildingID);
        tree.Started += tree.Duration;
        tree.Duration = 0;

        UpdateBuilding(buildingID);
    }

    /// <summary>
    /// The tree or decoration shows whether it is ready.
    /// </summary>
    private static void UpdateBuilding(int buildingID)
    {
        Building building = BuildingManager.Buildings.Find(obj => obj.Data.ID == buildingID);

        if (building != null)
        {
            building.ChangeState(Building.BuildingActionState.Production);
        }
    }

    private void Update()
    {
        foreach (Decoration decoration in Decorations)
        {
            if (decoration.Duration > 0)
            {
                decoration.Duration -= Time.deltaTime;

                if (decoration is TreeDecoration)
                {
                    ((TreeDecoration)decoration).Started += Time.deltaTime;
                }

                if (decoration.Duration <= 0)
                {
                    UpdateBuilding(decoration.BuildingID);
                }
            }
        }
    }

    #endregion
}
