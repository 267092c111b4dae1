/*
 * Runs the current wildlife quest and the player's kept pets, keeping their state in static
 * members that server callbacks and per-frame timers update. A quest first waits out StartTime.
 * After that, Cat and Dog quests send a start request and spawn their animal when the callback
 * returns, while a Deer quest spawns its animal at once and is fed against TimeFeedingStart and
 * TimeFeedingEnd. Pets are matched to their scene displays by type and ID, spawned when needed,
 * and woken or renamed through request and callback pairs. All static members go through the
 * instance set in Awake.
 */
using JsonParser;
using System;
using System.Collections.Generic;
using UnityEngine;

public class WildlifeQuestManager : MonoBehaviour
{
	/// <summary>
	/// The reward and pet fields are filled by the first StartWildlifeQuestCallback overload, and
	/// the cost and feeding fields by the second. Update counts the feeding times down only for a
	/// running Deer quest.
	/// </summary>
	public class WildlifeQuest
	{
		public WildlifeQuestType Type;
		public float StartTime;
		public bool IsRunning;
		public int RewardExp;
		public int RewardMoney;
		public int PetLookType;
		public int PetKeepCost;

		public List<ProductionManager.Item> ItemCosts;
		public float TimeFeedingStart;
		public float TimeFeedingEnd;
		public int FeedingCount;
	}

	public class Pet
	{
		public int ID;
		public string Name;
		public WildlifeQuestType PetType;
		public int LookType;
		public float LastPayoutTime;
		public float SleepTime;
	}

	public class PetTypeConfig
	{
		public WildlifeQuestType PetType;
		public int MoneyInterval;
		public int MoneyAmount;
		public int RenameCost;
	}

    public enum WildlifeQuestType
    {
        Cat,
        Dog,
        Raccoon,
        Deer,
        Mole
    }

    static WildlifeQuestManager instance;

    [SerializeField] GUIWildlifeQuestButton wildlifeQuestButton;

    [SerializeField] AmbientAnimalCat catPrefab;
    [SerializeField] AmbientAnimalDog dogPrefab;
    [SerializeField] AmbientAnimalWildlifeDeer deerPrefab;

    /// <summary>
    /// Only displays of the player's own pets are stored here; displays spawned while visiting a
    /// friend are not tracked.
    /// </summary>
    private List<AmbientAnimalPet> instantiatedPets = new List<AmbientAnimalPet>();
    /// <summary>
    /// Holds at most one animal, since InstantiateQuestAnimal spawns only when this list is empty.
    /// </summary>
    private List<AmbientAnimal> instantiatedQuestAnimals = new List<AmbientAnimal>();

    private List<Pet> actualPets = new List<Pet>();

    public static WildlifeQuest ActualWildlifeQuest { get; private set; }
    public static List<Pet> ActualPets { get { return instance.actualPets; } }
    public static List<PetTypeConfig> PetConfig { get; private set; }

    public static void InitializeWildlifeQuest(WildlifeQuest quest)
    {	
    	ActualWildlifeQuest = quest;

		// A future start time means no quest is active yet, so any quest animal left in the scene
		// is removed. Update calls this method again once StartTime reaches zero.
		if (ActualWildlifeQuest.StartTime > 0)
		{
			if (instance.instantiatedQuestAnimals != null && instance.instantiatedQuestAnimals.Count > 0)
			{
		    	foreach (var animal in instance.instantiatedQuestAnimals)
		    	{
					animal.SetFinishedDisplay(false);
					Destroy(animal.gameObject);
		    	}
		    	instance.instantiatedQuestAnimals.Clear();
			}
		}
    	else
		{
			// Raccoon and Mole have no case, so for them only the button is updated.
			switch (quest.Type)
			{
				case WildlifeQuestType.Cat :
				case WildlifeQuestType.Dog :
				{
					if (!ActualWildlifeQuest.IsRunning)
    					StartWildlifeQuestRequest();
					break;
				}
				
				case WildlifeQuestType.Deer :
				{
					instance.InstantiateQuestAnimal();
					break;
				}
			}
		}
		
		instance.wildlifeQuestButton.UpdateButton();
    }

    public static void StartWildlifeQuestRequest()
    {
    	// Sends nothing while the quest is still waiting to start; Raccoon and Mole send nothing
    	// either.
    	if (ActualWildlifeQuest.StartTime <= 0)
    	{
			switch (ActualWildlifeQuest.Type)
			{
				case WildlifeQuestType.Cat : NetworkRequests.StartCatWildlifeQuest(); break;
				case WildlifeQuestType.Dog : NetworkRequests.StartDogWildlifeQuest(); break;
				case WildlifeQuestType.Deer : NetworkRequests.StartDeerWildlifeQuest(); break;
			}
		}
    }

    /// <summary>
    /// Stores the reward as either money or experience, never both, then marks the quest running
    /// and spawns its animal.
    /// </summary>
    public static void StartWildlifeQuestCallback(bool isMoneyReward, int reward, int petLookType, int petKeepCost)
    {
		if (isMoneyReward)
			ActualWildlifeQuest.RewardMoney = reward;
		else
			ActualWildlifeQuest.RewardExp = reward;
		
		ActualWildlifeQuest.PetLookType = petLookType;
		ActualWildlifeQuest.PetKeepCost = petKeepCost;
		ActualWildlifeQuest.IsRunning = true;

		instance.wildlifeQuestButton.UpdateButton();
		instance.InstantiateQuestAnimal();
    }
    public static void StartWildlifeQuestCallback(List<ProductionManager.Item> itemCosts, int timeFeedingStart, int timeFeedingEnd, int feedingCount)
    {
		ActualWildlifeQuest.ItemCosts = itemCosts;
		ActualWildlifeQuest.TimeFeedingStart = timeFeedingStart;
		ActualWildlifeQuest.TimeFeedingEnd = timeFeedingEnd;
		ActualWildlifeQuest.FeedingCount = feedingCount;
		ActualWildlifeQuest.IsRunning = true;

		// A feeding count of zero or less means there is nothing left to feed, so the quest is
		// finished at once.
		if (feedingCount <= 0)
			FinishQuestRequest();
    }

    /// <summary>
    /// keep and petName reach the server only for Cat and Dog; the Deer request does not take them.
    /// </summary>
    public static void FinishQuestRequest(bool keep = false, string petName = "")
    {
		switch (ActualWildlifeQuest.Type)
		{
			case WildlifeQuestType.Cat : NetworkRequests.FinishCatWildlifeQuest(keep, petName); break;
			case WildlifeQuestType.Dog : NetworkRequests.FinishDogWildlifeQuest(keep, petName); break;
			case WildlifeQuestType.Deer : NetworkRequests.FinishDeerWildlifeQuest(); break;
		}
    }
    public static void FinishQuestCallback(int newExp)
    {
    	var rewardWindow = ((GUIWildlifeQuestReward)GameManager.GetGUIElement(typeof(GUIWildlifeQuestReward)));
    	// The window shows the gain over the player's current experience: with newExp 1250 and
    	// Experience 1000, it shows 250.
    	var expDifference = newExp - GameManager.Player.Experience;
    	rewardWindow.Initialize(null, 0, expDifference, 0);
    }

    public static void AbortQuestRequest()
    {
		switch (ActualWildlifeQuest.Type)
		{
			case WildlifeQuestType.Cat : 
			case WildlifeQuestType.Dog : 
    			// Cat and Dog have no abort request, so aborting them finishes the quest with keep
    			// false and an empty name.
    			FinishQuestRequest();
    			break;
			case WildlifeQuestType.Deer : 
				NetworkRequests.AbortDeerWildlifeQuest();
				break;
		}
    }

    public static void ClickedQuestAnimal()
    {
		switch (ActualWildlifeQuest.Type)
		{
			case WildlifeQuestType.Cat : 
			case WildlifeQuestType.Dog : 
				GameManager.GetGUIElement(typeof(GUIWildlifeQuestPetFinish)).Open();
				break;

			case WildlifeQuestType.Deer : 
				// For a deer that is not running, the start window opens. A running deer whose
				// TimeFeedingStart has reached zero or less can be fed; otherwise the not-hungry
				// window opens.
				if (!ActualWildlifeQuest.IsRunning)
					GameManager.GetGUIElement(typeof(GUIWildlifeQuestStart)).Open();
				else if (ActualWildlifeQuest.TimeFeedingStart <= 0)
					GameManager.GetGUIElement(typeof(GUIWildlifeQuestFeed)).Open();
				else
					GameManager.GetGUIElement(typeof(GUIWildlifeQuestNotHungry)).Open();
				break;
		}
    }

    public static void FeedAnimalRequest(bool withPremium)
    {
		NetworkRequests.FeedDeer(withPremium);
    }
    public static void FeedAnimalCallback()
    {
    }

    private void InstantiateQuestAnimal()
    {
    	if (instantiatedQuestAnimals.Count <= 0)
    	{
			// The animal appears at the position of a randomly chosen owned extension.
			// Random.Range with int arguments excludes the upper bound, so the index falls within
			// the list's range.
			var extensions = ExtensionManager.Extensions.FindAll(obj => obj.Data.Owned);
			int random = UnityEngine.Random.Range(0, extensions.Count);
			GameObject prefab = ReturnAnimalPrefab(ActualWildlifeQuest.Type);
			var animal = ((GameObject)Instantiate(prefab, extensions[random].transform.position, Quaternion.identity)).GetComponent<AmbientAnimal>();
			if (ActualWildlifeQuest.Type == WildlifeQuestType.Cat || ActualWildlifeQuest.Type == WildlifeQuestType.Dog)
				((AmbientAnimalPet)animal).InitializeQuestAnimal(ActualWildlifeQuest.Type, ActualWildlifeQuest.PetLookType);
			instantiatedQuestAnimals.Add(animal);
		}
    }

    public static void InitializePetTypeConfig(List<PetTypeConfig> petConfig)
    {
    	PetConfig = petConfig;
    }

    public static void InitializePets(List<Pet> pets)
    {
    	instance.actualPets = pets;
    	// Each pet in the new list goes through UpdatePet, which finds it at its own index and
    	// spawns or refreshes its display. The array copy keeps the loop valid while UpdatePet
    	// writes to the list.
    	foreach (var pet in ActualPets.ToArray())
			UpdatePet(pet);
    }

    public static void UpdatePet(Pet pet)
    {
    	// Pets are identified by type plus ID, so a cat and a dog may share an ID. A pet not found
    	// is appended.
    	var index = ActualPets.FindIndex(obj => obj.PetType == pet.PetType && obj.ID == pet.ID);
    	if (index >= 0 && index < ActualPets.Count)
    		instance.actualPets[index] = pet;
    	else
    		instance.actualPets.Add(pet);

    	// Reuses the pet's display if one exists, otherwise spawns one. A pet is asleep when
    	// SleepTime is zero or less.
    	var petDisplay = instance.instantiatedPets.Find(obj => obj.PetType == pet.PetType && obj.PetID == pet.ID) ?? instance.InstantiatePet(pet);
		
    	petDisplay.ChangeSleepStatus(pet.SleepTime <= 0);
    }

    public static void InitializeFriendFarmPets(List<Pet> pets)
    {
		foreach (var pet in pets)
        	instance.InstantiatePet(pet);
    }

	public static void WakeUpPet(WildlifeQuestType petType, int petID)
	{
		var pet = ActualPets.Find(obj => obj.PetType == petType && obj.ID == petID);
		if (pet != null)
		{
			// Only Cat and Dog pets can be woken; other types send no request.
			switch (pet.PetType)
			{
				case WildlifeQuestType.Cat : NetworkRequests.WakeUpPetCat(pet.ID); break;
				case WildlifeQuestType.Dog : NetworkRequests.WakeUpPetDog(pet.ID); break;
			}
		}
	}
    
    public static void RenamePet(WildlifeQuestType petType, int petID, string newName)
    {
		var petConfig = PetConfig.Find(obj => obj.PetType == petType);
		if (petConfig != null)
		{
			// The server receives the pet type as a lowercase name, such as cat for
			// WildlifeQuestType.Cat. A pet type with no config entry does nothing.
			if (GameManager.Player.Coins >= petConfig.RenameCost)
				NetworkRequests.RenamePet(petType.ToString().ToLower(), petID, newName);
			else
				GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
		}
    }
    public static void RenamePetCallback(WildlifeQuestType petType, int petID, string newName)
    {
		var pet = ActualPets.Find(obj => obj.PetType == petType && obj.ID == petID);
		if (pet != null)
		{
			pet.Name = newName;
			var petDisplay = instance.instantiatedPets.Find(obj => obj.PetType == petType && obj.PetID == petID);
			if (petDisplay != null)
				petDisplay.ChangeName(newName);
		}
    }

    private AmbientAnimalPet InstantiatePet(Pet pet)
    {
		var extensions = ExtensionManager.Extensions.FindAll(obj => obj.Data.Owned);
		int random = UnityEngine.Random.Range(0, extensions.Count);
		GameObject prefab = ReturnAnimalPrefab(pet.PetType);
		var petDisplay = ((GameObject)Instantiate(prefab, extensions[random].transform.position, Quaternion.identity)).GetComponent<AmbientAnimalPet>();
        
        // Only the player's own pets are tracked for later sleep updates and renames. A friend's
        // pet gets a display initialized without an ID.
        if (!GameManager.ActualVisitedFriendID.HasValue)
        {
        	petDisplay.InitializePet(pet.PetType, pet.ID, pet.Name, pet.LookType);
			instantiatedPets.Add(petDisplay);
        }
        else
        	petDisplay.InitializeFriendAnimal(pet.PetType, pet.Name, pet.LookType);

    	return petDisplay;
    }

    private GameObject ReturnAnimalPrefab(WildlifeQuestType questType)
    {
		switch (questType)
		{
		    case WildlifeQuestType.Cat: return catPrefab.gameObject;
		    case WildlifeQuestType.Dog: return dogPrefab.gameObject;
		    case WildlifeQuestType.Deer: return deerPrefab.gameObject;
	    }
	    // Any type without its own prefab, such as Raccoon or Mole, falls back to the cat prefab.
	    return catPrefab.gameObject;
    }

    void Awake()
    {
		instance = this;
    }

    void Update()
    {
		if (ActualWildlifeQuest != null)
		{
			// While a Deer quest with feedings left is running, both feeding timers tick and
			// StartTime does not. Once TimeFeedingEnd reaches zero, the quest is cleared, aborted
			// on the server, and the player is told.
			if (ActualWildlifeQuest.IsRunning && ActualWildlifeQuest.Type == WildlifeQuestType.Deer && ActualWildlifeQuest.FeedingCount > 0)
			{
				ActualWildlifeQuest.TimeFeedingStart -= Time.deltaTime;
				ActualWildlifeQuest.TimeFeedingEnd -= Time.deltaTime;
				if (ActualWildlifeQuest.TimeFeedingEnd <= 0)
				{
					ActualWildlifeQuest = null;
					NetworkRequests.AbortDeerWildlifeQuest();
					PopupManager.NewPopup(TranslationManager.GetTranslation("popup_wildlifeDeerDeath"), TranslationManager.GetTranslation("Okay"));
				}
			}
			else if (ActualWildlifeQuest.StartTime > 0)
			{
				ActualWildlifeQuest.StartTime -= Time.deltaTime;
				if (ActualWildlifeQuest.StartTime <= 0)
					InitializeWildlifeQuest(ActualWildlifeQuest);
			}
		}

		if (ActualPets != null)
		{
			// Iterates a copy because UpdatePet assigns into actualPets, which would break a
			// foreach over the list itself. Each pet is refreshed once, on the frame its SleepTime
			// reaches zero.
			foreach (var pet in ActualPets.ToArray())
			{
				if (pet.SleepTime > 0)
				{
					pet.SleepTime -= Time.deltaTime;
					if (pet.SleepTime <= 0)
						UpdatePet(pet);
				}
			}
		}
    }
}
