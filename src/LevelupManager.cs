/*
 * Presents a level-up. Initialize stores what the level grants (infos, items, money and diamonds)
 * in static properties. It then spawns a firework where the camera ray meets the ground, plays a
 * sound, shows the level-up window, reloads the items from the server and reports the new level to
 * tracking. CloseWindow winds the effect down and starts the rating prompt. Both static methods
 * reach the serialized sound and prefab through the instance set in Awake, so that object must
 * have awoken before either is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelupManager : MonoBehaviour
{
	private static LevelupManager instance;
	
	[SerializeField]
	private AudioClip levelupSound;
	
	[SerializeField]
	private GameObject particleFirework;
	
	
	private GameObject instantiatedParticleFirework { get; set; }
	
	public static List<LevelupManager.LevelupInfo> LevelupInfos { get; private set;}
	
	public static List<ProductionManager.Item> LevelupItems { get; private set;}
	
	public static int LevelupMoney { get; private set;}
	
	public static int LevelupDiamonds { get; private set;}
	
	
	public static void Initialize (List<LevelupManager.LevelupInfo> levelupInfos, List<ProductionManager.Item> levelupItems, int levelupMoney, int levelupDiamonds)
	{
		LevelupInfos = levelupInfos;
		LevelupItems = levelupItems;
		LevelupMoney = levelupMoney;
		LevelupDiamonds = levelupDiamonds;


		RaycastHit rayCastHit;
		
		// A firework is spawned only when none exists yet and the ground raycast hits. A level-up
		// while one is still running reuses it.
		if (LevelupManager.instance.instantiatedParticleFirework == null && CameraController.RayCastToGround (out rayCastHit)) {
			LevelupManager.instance.instantiatedParticleFirework = (GameObject)Object.Instantiate (LevelupManager.instance.particleFirework, rayCastHit.point, Quaternion.identity);
		}
		
		AudioManager.PlaySound (LevelupManager.instance.levelupSound, 1f);
		((GUILevelupMenu)GameManager.GetGUIElement (typeof(GUILevelupMenu))).ShowWindow ();
		
		NetworkRequests.GetItems ();
		
		// Mobile App Tracking event
		MobileAppTrackingManager.TriggerEventLevelUp (GameManager.Player.Level);
	}
	
	
	public static void CloseWindow ()
	{
		if (LevelupManager.instance.instantiatedParticleFirework != null) {
			// Turning off looping stops new bursts. The object is then given a Destroyer component
			// initialized with 3 seconds.
			LevelupManager.instance.instantiatedParticleFirework.GetComponent<ParticleSystem>().loop = false;
			
			LevelupManager.instance.instantiatedParticleFirework.AddComponent<Destroyer>().Initialize (3f);
		}
		
		// Rating manager
		RatingManager.Initialize ();
	}
	


	public class LevelupInfo
	{
		public string Name;
		
		public int ID;
		
		public int Type;
	}
	
	
	private void Awake ()
	{
		LevelupManager.instance = this;
	}
}
