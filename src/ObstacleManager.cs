/*
 * Keeps timed obstacle and ruin events by building ID, counts them down every frame, and sends the
 * selected obstacle or ruin's menu actions to network requests or GUI windows. Type data and the
 * event list are static; Awake creates an empty event list and stores the instance used for audio,
 * and SetTypeValues and SetEventValues replace the data from outside. Update drives building
 * state: whenever a countdown crosses a whole second or reaches zero, the matching building is
 * switched to its Production state. InitializeMenuRequest and InstantFinishObstacle read
 * GameManager.SelectedBuilding without a null check, so a building must be selected first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObstacleManager : MonoBehaviour 
{
	/// <summary>
	/// NewID holds the building ID that a ruin's renovation leads to; it is used to find the
	/// matching shop entry and its required level.
	/// </summary>
	public class ObstacleType 
	{
		public int ID;
		public int CoinCost;
		public int MoneyCost;
		public List<ProductionManager.Item> Items;
		public int NewID;
	}

	[Serializable]
	public class ObstacleEvent
	{
		public int BuildingID;
		/// <summary>
		/// Remaining time, reduced by Update each frame; zero or less means the event is finished.
		/// </summary>
		public float Duration; // seconds

		public ObstacleEvent(int buildingID)
		{
			BuildingID = buildingID;
		}

	}

	#region Instance

	private static ObstacleManager instance;

	#endregion

	#region Properties

	public static List<ObstacleType> ObstacleTypes { get; private set; }
	public static List<ObstacleEvent> ObstacleEvents { get; private set; }

	#region Audio Clips

	[SerializeField]
	private List<AudioClip> choppingSounds;
	[SerializeField]
	private AudioClip destructionSound;

	#endregion

	#endregion

	#region Functions

	private void Awake()
	{
		instance = this;
		ObstacleEvents = new List<ObstacleEvent>();
	}

	public static void SetTypeValues(List<ObstacleType> obstacleTypes)
	{
		ObstacleTypes = obstacleTypes;
	}

	public static void SetEventValues(List<ObstacleEvent> obstacleEvents)
	{
		// The old list is cleared before the new one is assigned, so anyone still holding the old
		// list sees it empty.
		ObstacleEvents.Clear();
		ObstacleEvents = obstacleEvents;

		// check for buildings that set in the meantime by a server request
		BuildingManager.Buildings
			.FindAll(obj => obj is BuildingObstacle || obj is BuildingRuin)
			.ForEach(obj2 => obj2.ChangeState(Building.BuildingActionState.Production));
	}

	/// <summary>
	/// Replaces any event with the same building ID, so this path keeps at most one event per
	/// building.
	/// </summary>
	public static void SetEventValues(ObstacleEvent obstacleEvent)
	{
		// remove the old obstacle event if there exists one
		ObstacleEvents.RemoveAll(obj => obj.BuildingID == obstacleEvent.BuildingID);

		ObstacleEvents.Add(obstacleEvent);
	}

	/// <summary>
	/// Unlike SetEventValues, this appends without removing an existing event for the same
	/// building.
	/// </summary>
	public static void AddEvent(ObstacleEvent obstacleEvent)
	{
		instance.PlayChoppingSounds();
		ObstacleEvents.Add(obstacleEvent);
	}

	public static void RemoveEvent(int buildingID)
	{
		ObstacleEvents.RemoveAll(obj => obj.BuildingID == buildingID);
	}

	public static void InitializeMenuRequest()
	{
		// With an event: zero or less requests completion, more than 5 s requests the
		// instant-finish cost, and 0 to 5 s does nothing, so 3.2 s left sends no request. Without
		// an event the type's window opens.
		ObstacleEvent oe = ObstacleEvents.Find(obj => obj.BuildingID == GameManager.SelectedBuilding.Data.ID.Value);
		if (oe != null)
		{
			if (oe.Duration <= 0.0f)
			{
				if (GameManager.SelectedBuilding is BuildingObstacle) { NetworkRequests.FinishObstacle(GameManager.SelectedBuilding.Data.ID.Value); }
                else if (GameManager.SelectedBuilding is BuildingRuin) { NetworkRequests.FinishRuinRenovation(GameManager.SelectedBuilding.Data.ID.Value); }
			}
			else if (oe.Duration > 5.0f) // min. 5 seconds
			{
				if (GameManager.SelectedBuilding is BuildingObstacle) { NetworkRequests.GetInstantFinishCostForObstacle(GameManager.SelectedBuilding.Data.ID.Value); }
                else if (GameManager.SelectedBuilding is BuildingRuin) { NetworkRequests.GetInstantFinishCostForRuin(GameManager.SelectedBuilding.Data.ID.Value); }
			}
		}
        else if (GameManager.SelectedBuilding is BuildingObstacle)
		{
			ObstacleType ot = ObstacleTypes.Find(obj => obj.ID == GameManager.SelectedBuilding.Data.Type);
			((GUIObstacles)GameManager.GetGUIElement(typeof(GUIObstacles))).Initialize(ot);
        }
        else if (GameManager.SelectedBuilding is BuildingRuin)
		{
            ObstacleType ruinType = ObstacleTypes.Find(obj => obj.ID == GameManager.SelectedBuilding.Data.Type);
			// Looks up the renovated building's shop entry so the window can show its required
			// level.
			ShopManager.ShopEntry se = ShopManager.ShopEntries.Find(obj => obj.BuildingID == ruinType.NewID);
            ((GUIRenovateRuin)GameManager.GetGUIElement(typeof(GUIRenovateRuin))).Initialize(ruinType, GameManager.SelectedBuilding.Data, se.RequiredLevel);
		}
	}

    public static void InitializeInstantFinishWindow(int priceCoins, bool isRuin)
    {
		((GUIFinishObstacle)GameManager.GetGUIElement(typeof(GUIFinishObstacle))).Initialize(priceCoins, isRuin);
    }

    public static void InstantFinishObstacle()
    {
		ObstacleEvent oe = ObstacleEvents.Find(obj => obj.BuildingID == GameManager.SelectedBuilding.Data.ID.Value);
		// Expects an event for the selected building; instant finish is requested only when more
		// than 1 s remains.
		if (oe.Duration > 1.0f)
		{
			if (GameManager.SelectedBuilding is BuildingObstacle) {	NetworkRequests.InstantFinishObstacle (oe.BuildingID); }
			else if (GameManager.SelectedBuilding is BuildingRuin) { NetworkRequests.InstantFinishRuin(oe.BuildingID); }
		}
    }

	public static void RemoveObstacleInDisplay(int buildingID)
	{
		AudioManager.PlaySound(instance.destructionSound, 1.0f);

		// If no event matches, Find returns null and List.Remove(null) returns false, so the
		// building is still removed.
		ObstacleEvents.Remove(ObstacleEvents.Find(obj => obj.BuildingID == buildingID));

		BuildingManager.RemoveBuildingInDisplay(
			BuildingManager.Buildings.Find(obj => obj.Data.ID == buildingID),
			true
		);
	}

	/// <summary>
	/// An obstacle is destroyed directly; a ruin starts renovation only when a shop entry for its
	/// NewID exists and the player's level meets it, and otherwise a level warning is shown.
	/// </summary>
	public static void DestroyObstacle()
	{
		if (GameManager.SelectedBuilding != null)
		{
            if (GameManager.SelectedBuilding is BuildingObstacle)
            {
                NetworkRequests.DestroyObstacle(GameManager.SelectedBuilding.Data.ID.Value);
            }
			else if (GameManager.SelectedBuilding is BuildingRuin)
			{
                ShopManager.ShopEntry ruin = ShopManager.ShopEntries
                    .Find(obj => obj.BuildingID == ObstacleTypes.Find(type => type.ID == GameManager.SelectedBuilding.Data.Type).NewID);
				
                if (ruin != null)
				{
					if (GameManager.Player.Level >= ruin.RequiredLevel)
					{
						NetworkRequests.StartRuinRenovation(GameManager.SelectedBuilding.Data.ID.Value);
					}
					else
					{
						// The placeholder in the translated text is replaced with the required
						// level.
						PopupManager.NewPopup(TranslationManager.GetTranslation("popup_renovateRuin_warningLevel").Replace("%%VARIABLE%%", ruin.RequiredLevel.ToString()), TranslationManager.GetTranslation("Okay"));
					}
				}
			}
		}
	}

	private void PlayChoppingSounds()
	{
		// Picks three clips at random, possibly the same one, with staggered second arguments of
		// 0, 0.1 to 0.3 and 0.3 to 0.5; the list must hold at least one clip.
		AudioManager.PlaySound(choppingSounds[UnityEngine.Random.Range(0, choppingSounds.Count)], 0.0f, 1.0f);
		AudioManager.PlaySound(choppingSounds[UnityEngine.Random.Range(0, choppingSounds.Count)], 0.1f + UnityEngine.Random.value * 0.2f, 1.0f);
		AudioManager.PlaySound(choppingSounds[UnityEngine.Random.Range(0, choppingSounds.Count)], 0.3f + UnityEngine.Random.value * 0.2f, 1.0f);
	}

	private void Update()
	{
		if (ObstacleEvents != null)
		{
			foreach (ObstacleEvent obstacleEvent in ObstacleEvents)
			{
				if (obstacleEvent.Duration > 0.0f)
				{
					// Checks whether this frame crosses a whole second: Duration 3.02 with
					// deltaTime 0.05 gives 3 against 2, so tick is true.
					bool tick = (int)obstacleEvent.Duration != (int)(obstacleEvent.Duration - Time.deltaTime);

					obstacleEvent.Duration -= Time.deltaTime;

					// Fires on the crossing frames and on the last one; after that Duration is
					// zero or less, so the event is skipped and the building is not changed again.
					if (obstacleEvent.Duration <= 0.0f || tick)
					{
						// Expects a building with this event's ID to exist in BuildingManager.
						BuildingManager.Buildings.Find(obj => obj.Data.ID.Value == obstacleEvent.BuildingID).ChangeState(Building.BuildingActionState.Production);
					}
				}
			}
		}
	}

	#endregion
}
