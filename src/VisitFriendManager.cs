/*
 * Runs a visit to a friend's farm. Initialize spawns one mole per remaining pin on the owned
 * extensions, opens the visit GUI, and attaches present components to the buildings recorded by
 * AddPresentBuildingIndex. That means the recording has to happen before Initialize. Clicks on
 * animals and gifts to buildings are request/callback pairs that share static state: the clicked
 * animal and the present building chosen last.
 */
using UnityEngine;
using System.Collections.Generic;

public class VisitFriendManager : MonoBehaviour
{
	public class FriendFarmPresentObject
	{
		public int ID;
		public bool IsActive;
	}

	public class FriendFarmPresent
	{
		public int ID;
		public string RewardType;
		public int RewardID;
		public int RewardAmount;
		public int CostMoney;
		public int CostDiamonds;
	}

	public static int PinsRemaining { get; set; }

	private static VisitFriendManager instance;
	/// <summary>
	/// Building IDs with presents; it fills up between visits and is read in Initialize.
	/// </summary>
	private List<FriendFarmPresentObject> friendFarmPresentObjects = new List<FriendFarmPresentObject>();
	private FriendFarmPresentBuilding actualFriendFarmPresentBuilding;
	/// <summary>
	/// Set by ClickAnimalRequest and used by ClickAnimalCallback, so the callback acts on the
	/// animal clicked last.
	/// </summary>
	private static AmbientAnimal animalClicked { get; set; }
	[SerializeField] private AmbientAnimalMole moleAnimalPrefab;

	private List<AmbientAnimalMole> instantiatedFriendFarmAnimals { get; set; }

	void Awake()
	{
		instance = this;
	}

	public static void Initialize()
	{
		// Starts a new list on each Initialize; the list holds the moles created for this visit.
		instance.instantiatedFriendFarmAnimals = new List<AmbientAnimalMole>();
		var extensions = ExtensionManager.Extensions.FindAll(obj => obj.Data.Owned);

		// For example, 3 remaining pins create 3 moles, and each one picks its spot from the owned
		// extensions.
		for (int i = 0; i < PinsRemaining; i++)
		{
			AmbientAnimalMole anim = (Instantiate(instance.moleAnimalPrefab.gameObject) as GameObject).GetComponent<AmbientAnimalMole>();
			anim.InitializeOnFriendFarm(extensions);
			instance.instantiatedFriendFarmAnimals.Add(anim);
		}

		GameManager.GetGUIElement(typeof(GUIVisitFriendBar)).Open();
		RelationsManager.RelatedPlayer relatedPlayer = RelationsManager.PlayersFriend.Find(obj => obj.ID == GameManager.ActualVisitedFriendID.Value);
		(GameManager.GetGUIElement(typeof(GUIVisitFriendHUD)) as GUIVisitFriendHUD).Initialize(relatedPlayer);

		// The start popup only appears when pins are left; with zero pins the visit opens without
		// it.
		if (PinsRemaining > 0)
		{
			(GameManager.GetGUIElement(typeof(GUIVisitFriendStart)) as GUIVisitFriendStart).Initialize(relatedPlayer.Name);
		}

		if (instance.friendFarmPresentObjects != null)
		{
			foreach (var buildingIndex in instance.friendFarmPresentObjects)
			{
				Building bld = BuildingManager.Buildings.Find(obj => obj.Data.ID.Value == buildingIndex.ID);
				FriendFarmPresentBuilding ffb = bld.gameObject.AddComponent<FriendFarmPresentBuilding>();
				ffb.Initialize(buildingIndex);
			}
		}
	}

	public static void ClickAnimalRequest(AmbientAnimal animal)
	{
		// Clicks are ignored once no pins remain, so no request is sent.
		if (PinsRemaining > 0)
		{
			GameManager.LastSelectedTransform = animal.transform;
			animalClicked = animal;
			NetworkRequests.ClickVisitedFriendPin();
		}
	}

	public static void ClickAnimalCallback()
	{
		// disable animal
		animalClicked.SetFinishedDisplay(false);
		animalClicked.gameObject.SetActive(false);

		// The completed screen is shown only when PinsRemaining reads zero at callback time.
		if (PinsRemaining == 0)
		{
			// show completed screen
			RelationsManager.RelatedPlayer relatedPlayer = RelationsManager.PlayersFriend.Find(obj => obj.ID == GameManager.ActualVisitedFriendID.Value);
			(GameManager.GetGUIElement(typeof(GUIVisitFriendCompleted)) as GUIVisitFriendCompleted).Initialize(relatedPlayer.Name);
		}
	}

	public static void AddPresentBuildingIndex(int buildingID, bool active)
	{
		if (instance.friendFarmPresentObjects == null)
		{
			instance.friendFarmPresentObjects = new List<FriendFarmPresentObject>();
		}

		FriendFarmPresentObject ffpo = new FriendFarmPresentObject();
		ffpo.ID = buildingID;
		ffpo.IsActive = active;
		instance.friendFarmPresentObjects.Add(ffpo);
	}

	public static void GetPossibleFriendPresentsRequest(FriendFarmPresentBuilding friendFarmPresentBuilding)
	{
		// Stores the building so GiveFriendPresentRequest knows which building receives the
		// present.
		instance.actualFriendFarmPresentBuilding = friendFarmPresentBuilding;
		NetworkRequests.GetPossibleFriendPresents();
	}

	public static void GetPossibleFriendPresentsCallback(List<FriendFarmPresent> friendFarmPresents, float priceMulti)
	{
		(GameManager.GetGUIElement(typeof(GUIEventGiftOverview)) as GUIEventGiftOverview).Initialize(friendFarmPresents, priceMulti);
	}

	public static void GiveFriendPresentRequest(int presentID)
	{
		NetworkRequests.GiveFriendPresent(instance.actualFriendFarmPresentBuilding.Building.Data.ID.Value, presentID);
	}

	public static void GiveFriendPresentCallback(int buildingID, int hearts)
	{
		// Uses the stored building when its ID matches; otherwise it searches all buildings for
		// the ID and removes that building's present.
		if (instance.actualFriendFarmPresentBuilding != null && instance.actualFriendFarmPresentBuilding.Building.Data.ID == buildingID)
		{
			instance.actualFriendFarmPresentBuilding.RemovePresent();
		}
		else
		{
			Building bld = BuildingManager.Buildings.Find(obj => obj.Data.ID == buildingID);
			bld.GetComponent<FriendFarmPresentBuilding>().RemovePresent();
		}

		GameManager.GetGUIElement(typeof(GUIEventGiftOverview)).Close();
		(GameManager.GetGUIElement(typeof(GUIEventGiftReward)) as GUIEventGiftReward).Initialize(hearts);
	}
}
