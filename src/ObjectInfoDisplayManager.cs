/*
 * Creates UI info displays from prefabs set in the Inspector, anchors each to a world object, and
 * keeps them in a registry so they can be hidden, shown, repositioned or destroyed together. Every
 * static factory forwards to CreateDisplay on the instance stored in Awake, so nothing can be
 * created before that Awake has run. A separate flying path spawns icon sprites that tween toward
 * a counter or storage building. These icons go under their own container and are never added to
 * the registry, so the bulk toggles and UpdateAllDisplays leave them alone.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectInfoDisplayManager : MonoBehaviour 
{
	#region Enums
	/// <summary>
	/// Chooses both the target transform and the base tween duration in CreateFlyingDisplay.
	/// </summary>
	public enum FlyingDisplayType
	{
		Exp,
		Money,
		Diamonds,
        SiloProduct,
        ShelterProduct
	}
	#endregion

	#region Instance

	/// <summary>
	/// Assigned in Awake, and every static member dereferences it; if several managers wake, the
	/// last one wins.
	/// </summary>
	private static ObjectInfoDisplayManager instance;

	#endregion

	#region Properties

	/// <summary>
	/// Returns the registry list itself, not a copy, so callers that change it change what the bulk
	/// operations act on.
	/// </summary>
	public static List<UIObjectInfoDisplay> ObjectInfoDisplays { get { return instance.objectInfoDisplays; } }

	#region Prefabs
	
	[SerializeField]
	private UIObjectInfoDisplay productionFinishedDisplayPrefab;
	[SerializeField]
	private UIObjectInfoDisplay decorationFinishedDisplayPrefab;
	[SerializeField]
	private UIObjectInfoDisplay taskFinishedDisplayPrefab;
	[SerializeField]
	private UIObjectInfoDisplay treeFinishedDisplayPrefab;
	[SerializeField]
	private UIObjectInfoDisplay obstacleFinishedDisplayPrefab;
	[SerializeField]
	private UIObjectInfoDisplay getMoneyDisplayPrefab;
	[SerializeField]
	private UIObjectInfoDisplay presentDisplayPrefab;
	[SerializeField]
	private UIObjectInfoDisplay sleepDisplayPrefab;
	[SerializeField]
	private UIObjectInfoDisplay timeDisplayPrefab;
	[SerializeField]
	private UIObjectInfoDisplay nameDisplayPrefab;
	[SerializeField]
	private UIObjectInfoDisplay flyingDisplayPrefab;

	/// <summary>
	/// Fixed targets for the Exp, Money and Diamonds flights; silo and shelter targets are read
	/// from BuildingStorage on each call instead.
	/// </summary>
	[SerializeField]
	private Transform expFlyingTo;
	[SerializeField]
	private Transform moneyFlyingTo;
	[SerializeField]
	private Transform diamondFlyingTo;

	#endregion

	#region Containers

	/// <summary>
	/// Parent for flying icons only; registered displays go under the container below.
	/// </summary>
	[SerializeField]
	private Transform transformFlyingDisplaysSpawnContainer;
	[SerializeField]
	private Transform transformObjectInfoDisplaySpawnContainer;

	#endregion

	#endregion

	#region Fields

	private List<UIObjectInfoDisplay> objectInfoDisplays = new List<UIObjectInfoDisplay>();

	/// <summary>
	/// Remembers the last bulk toggle so that CreateDisplay gives new displays the current
	/// visibility.
	/// </summary>
	private bool displaysActive = true;

	#endregion

	#region Functions
	
	public static UIObjectInfoDisplay CreateProductionFinishedDisplay(Transform transformObject)
	{
		return instance.CreateDisplay(instance.productionFinishedDisplayPrefab, transformObject);
	}

	public static UIObjectInfoDisplay CreateDecorationFinishedDisplay(Transform transformObject)
	{
		return instance.CreateDisplay(instance.decorationFinishedDisplayPrefab, transformObject);
	}

	public static UIObjectInfoDisplay CreateTaskFinishedDisplay(Transform transformObject)
	{
		return instance.CreateDisplay(instance.taskFinishedDisplayPrefab, transformObject);
	}

	public static UIObjectInfoDisplay CreateTreeFinishedDisplay(Transform transformObject)
	{
		return instance.CreateDisplay(instance.treeFinishedDisplayPrefab, transformObject);
	}

	public static UIObjectInfoDisplay CreateObstacleFinishedDisplay(Transform transformObject)
	{
		return instance.CreateDisplay(instance.obstacleFinishedDisplayPrefab, transformObject);
	}

	public static UIObjectInfoDisplay CreateGetMoneyDisplay(Transform transformObject)
	{
		return instance.CreateDisplay(instance.getMoneyDisplayPrefab, transformObject);
	}

	public static UIObjectInfoDisplay CreatePresentDisplay(Transform transformObject)
	{
		return instance.CreateDisplay(instance.presentDisplayPrefab, transformObject);
	}

	public static UIObjectInfoDisplay CreateSleepDisplay(Transform transformObject)
	{
		return instance.CreateDisplay(instance.sleepDisplayPrefab, transformObject);
	}

	public static UIObjectInfoDisplay CreateTimeDisplay(Transform transformObject)
	{
		return instance.CreateDisplay(instance.timeDisplayPrefab, transformObject);
	}

	public static UIObjectInfoDisplay CreateNameDisplay(Transform transformObject)
	{
		return instance.CreateDisplay(instance.nameDisplayPrefab, transformObject);
    }

    public static void CreateFlyingDisplay(Transform transformObjectStart, int amount, string iconName, FlyingDisplayType flyingDisplayType, Vector2 spriteSize)
{
		// Caps how many icons fly: above 120 gives 60, 51 to 120 is halved with integer division
		// (100 gives 50, 51 gives 25), 26 to 50 gives 25, and 25 or less stays as is; zero or
		// negative spawns none.
		if (amount > 120) { amount = 60; }
		else if (amount > 50) { amount = amount/2; }
		else if (amount > 25) { amount = 25; }

        // Starts with the Exp target so a value with no case still has a destination.
        Transform transformFlyingTo = instance.expFlyingTo;
        float timeFactor = 0.0f;
        switch (flyingDisplayType)
        {
            case FlyingDisplayType.Exp: transformFlyingTo = instance.expFlyingTo; timeFactor = 0.1f; break;
            case FlyingDisplayType.Money: transformFlyingTo = instance.moneyFlyingTo; timeFactor = 0.4f; break;
			case FlyingDisplayType.Diamonds: transformFlyingTo = instance.diamondFlyingTo; timeFactor = 1; break;
            case FlyingDisplayType.SiloProduct: transformFlyingTo = BuildingStorage.Silo.InterfacePositionInfoDisplay.transform; timeFactor = 0.7f; break;
            case FlyingDisplayType.ShelterProduct: transformFlyingTo = BuildingStorage.Shelter.InterfacePositionInfoDisplay.transform; timeFactor = 0.7f; break;
        }

        for (int i = 0; i < amount; i++)
        {
            // Each icon starts at the source object and is parented away from the registry
            // container, so it is not tracked.
            UIObjectInfoDisplay iod = UIObjectInfoDisplay.CreateNewInfoDisplay(instance.flyingDisplayPrefab, transformObjectStart, Vector2.zero);
            iod.transform.parent = instance.transformFlyingDisplaysSpawnContainer;
            iod.ChangeSprite(iconName, null);
            // The requested size is truncated to whole pixels, so 31.9 becomes 31.
            iod.InfoDisplaySprite.width = (int)spriteSize.x;
            iod.InfoDisplaySprite.height = (int)spriteSize.y;
            iod.InfoDisplaySprite.depth = -20;

            // Expects the flying prefab to carry a TweenTransform; setting its to field is what
            // aims the flight.
            TweenTransform tt = iod.GetComponent<TweenTransform>();
            tt.to = transformFlyingTo;
            // Adds a random offset of -1.5 to 1.5 on x and z and -0.5 to 1.0 on y, and a duration
            // of timeFactor plus up to 0.5, so a Money icon takes about 0.4 to 0.9.
            iod.SetMoveAction(new Vector3(-1.5f + Random.value * 3, -0.5f + Random.value * 1.5f, -1.5f + Random.value * 3), timeFactor + Random.value * 0.5f, true);

            if (flyingDisplayType == ObjectInfoDisplayManager.FlyingDisplayType.ShelterProduct)
            {
                // The storage building's PlayTween is bound by name and fires once for each icon
                // that arrives, not once per call.
                tt.AddOnFinished(new EventDelegate(BuildingStorage.Shelter, "PlayTween"));
            }
            else if (flyingDisplayType == ObjectInfoDisplayManager.FlyingDisplayType.SiloProduct)
            {
                tt.AddOnFinished(new EventDelegate(BuildingStorage.Silo, "PlayTween"));
            }
        }
    }

	public static void DestroyDisplay(UIObjectInfoDisplay display)
	{
		// Removes the entry from the registry before destroying it, so later bulk calls never
		// reach a destroyed display.
		instance.objectInfoDisplays.Remove(display);
		display.Destroy();
	}

	public static void DeactivateAllDisplays()
	{
		// Sets the flag before hiding so displays created afterwards also start hidden.
		instance.displaysActive = false;
		instance.objectInfoDisplays.ForEach(obj => obj.gameObject.SetActive(false));
	}

	public static void ActivateAllDisplays() 
	{
		instance.displaysActive = true;
		instance.objectInfoDisplays.ForEach(obj => obj.gameObject.SetActive(true));
	}

	public static void UpdateAllDisplays()
	{
		// Calls PlaceInfoDisplay on every registered display; flying icons are not included.
		instance.objectInfoDisplays.ForEach(obj => obj.PlaceInfoDisplay());
	}

	private void Awake()
	{
		instance = this;
	}

	private UIObjectInfoDisplay CreateDisplay(UIObjectInfoDisplay display, Transform transformObject) 
	{
		// The shared path for every static factory: spawn, apply the current visibility, parent,
		// register.
		UIObjectInfoDisplay iod = UIObjectInfoDisplay.CreateNewInfoDisplay(display, transformObject, Vector2.zero);
		iod.gameObject.SetActive(displaysActive);
		iod.transform.parent = transformObjectInfoDisplaySpawnContainer;
		objectInfoDisplays.Add(iod);
		return iod;
	}
	#endregion
}
