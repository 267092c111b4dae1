using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupManager : MonoBehaviour {
	public class PopupButton {
		public string Text;
		public MonoBehaviour MethodTarget;
		public string MethodName;
		
		public PopupButton(string text, MonoBehaviour methodTarget = null, string methodName = ""){
			Text = text;
			MethodTarget = methodTarget;
			MethodName = methodName;
		}
		
		public EventDelegate GetEventDelegate() {
			return new EventDelegate(MethodTarget, MethodName);
		}
	}
	
	private static PopupManager instance;
	
	public List<Popup> PopupPrefabs;					// Store all the Popups that can be spawned later on
	public int Depth;									// The absolute bottom depth of the Popups, all other children get even higher values
	
	private List<Popup> activePopups;					// List of all currently spawned Popups
	private Vector2 screenResolution;					// Correct screen resolution for all devices
	private int popupNumber = 0;						// Stores which Popup type should be spawned
	private bool closeAfterEveryClick = true;
	private EventDelegate eventPopupOpen;				// Stores a EventDelegate which will be called when a Popup is opened
	private EventDelegate eventPopupClose;				// Stores a EventDelegate which will be called when a Popup is closed
	
	private Vector2 regularPosition;
	
	
	//
	// SETUP
	//
	
	// Gets NGUIs UIRoot
	private UIRoot uiRoot {
		get {
			// Reads the first UIRoot in the scene; an empty UIRoot.list throws instead of logging
			// the warning.
			if(UIRoot.list[0] != null)
				return UIRoot.list[0];
			
			Debug.LogWarning("There is no NGUI-UIRoot script in the scene");
			return null;
		}
	}
	
	// Set an instance of the PopupManager for further access
	void Awake() {
		// The last PopupManager to wake becomes the one all static calls use.
		instance = this;
		activePopups = new List<Popup>();
	}
	
	// Set the resolution when game has started
	void Start() {
		// Must run before ChangeRegularPosition, which multiplies by screenResolution and gets
		// zero otherwise.
		SetScreenResolution();
		closeAfterEveryClick = true;
	}
	
	
	//
	// PUBLIC FUNCTIONS
	//
	
	// This class can be shortened with predefined button information
	public static Popup NewPopup(string message, string buttonText) {
		List<PopupButton> buttonList = new List<PopupButton>();
		buttonList.Add(new PopupButton(buttonText,null,"")); // default button doesn't have method target & name to allow for auto-closing
		
    	return NewPopup(message, buttonList);
	}
	
	public static Popup NewPopup(string message, PopupButton firstButton, PopupButton secondButton) {
		List<PopupButton> buttonList = new List<PopupButton>();
		buttonList.Add(firstButton);
		buttonList.Add(secondButton);
		
		return NewPopup(message, buttonList);
	}
	
	
    // Creates a Popup with one or more buttons using given message and method plus button name
	public static Popup NewPopup(string message, List<PopupButton> buttonList) {
		return NewPopup(message, buttonList, instance.popupNumber);
	}
	
	// You can also create a completely different popup by passing the index of the Popup prefab
	public static Popup NewPopup(string message, List<PopupButton> buttonList, int popupNumber) {
		// The index is read before validation, so an index outside PopupPrefabs throws here rather
		// than returning null.
		if(instance.IsEverythingValid(instance.PopupPrefabs[popupNumber])) {
			// Instantiate the popup
			Popup popup = (Popup)Instantiate(instance.PopupPrefabs[popupNumber]);
			instance.activePopups.Add(popup);
			
			instance.PositionPopup(popup);
			popup.Label.text = message;
			
			// Change buttons
			for(int i=0; i < popup.Buttons.Count; i++) {
				if(i < buttonList.Count) {
					// Overwrite undefined methods and names with default values, so the popup will automatically close
					if(buttonList[i].MethodTarget == null) { 
						buttonList[i].MethodTarget = instance;
						buttonList[i].MethodName = "ClosePopup";
					}
					// Auto-Close popup after every click if chosen
					else if(instance.closeAfterEveryClick) {
						popup.Buttons[i].ButtonScript.onClick.Add(new EventDelegate(instance, "ClosePopup"));
					}
					
					// Let the button use the default or modified values
					popup.Buttons[i].ButtonScript.onClick.Add(buttonList[i].GetEventDelegate());
					popup.Buttons[i].LabelScript.text = buttonList[i].Text;
				} 
				// Destroy unnessecary buttons
				else {
					Destroy(popup.Buttons[i].ButtonScript.gameObject);
				}
			}
			
			// Call method that is assigned to the EventPopupOpen variable
			if(instance.eventPopupOpen != null && instance.eventPopupOpen.isValid)
				instance.eventPopupOpen.Execute();
			
			return popup;
		}
		// Something went wrong
		else {
			// Returned when the UI root or required prefab parts are missing; callers must handle
			// null.
			return null;
		}
	}
	
	// Closes the Popup on top of the Popup-Stack
	public static void CloseNewestPopup() {
		instance.ClosePopup();
	}
	
	// Closes the newest Popup, can be used as a button target
	public void ClosePopup() {
		// Closes the last entry in activePopups, which is the most recently spawned popup; with no
		// popups open the index is -1.
		ClosePopup(instance.activePopups.Count-1);
	}
	
	// Destroys the Popup GameObject at the specific index
	public void ClosePopup(int index) {
		// Managing popup list
		Popup popup = instance.activePopups[index];
		// The popup is removed from the list before it is destroyed, so later positions and depths
		// come from the remaining count.
		instance.activePopups.Remove(popup);
		
		// Closing the popup
		Destroy(popup.gameObject);
		
		// Call method that is assigned to the EventPopupClose variable
		if(instance.eventPopupClose != null && instance.eventPopupClose.isValid)
			instance.eventPopupClose.Execute();
	}
	
	
	//
	// CHANGER FUNCTIONS
	//
	
	// Changes the Popup that shall be spawned
	public static void ChangePopupNumber(int number) {
		// Only indices within the list that hold a prefab are accepted; negative numbers are not
		// checked here.
		if(instance.PopupPrefabs.Count > number && instance.PopupPrefabs[number] != null) {
			instance.popupNumber = number;
		}
		// Error handling
		else {
			Debug.Log("There is no Popup Prefab at this index");
		}
	}
	
	// Changes the EventPopupOpen object to null
	public static void ChangeEventPopupOpen() {
		if(instance.eventPopupOpen != null) {
			instance.eventPopupOpen.Clear();
			instance.eventPopupOpen = null;
		}
	}
	
	// Overload method for changing the EventPopupOpen to your own needs
	public static void ChangeEventPopupOpen(EventDelegate eventPopupOpen) {
		// Clears the old delegate first so it no longer runs after being replaced.
		ChangeEventPopupOpen();

		instance.eventPopupOpen = eventPopupOpen;
	}
	
	// Changes the EventPopupClose object to null
	public static void ChangeEventPopupClose() {
		if(instance.eventPopupClose != null) {
			instance.eventPopupClose.Clear();
			instance.eventPopupClose = null;
		}
	}
	
	// Overload function for changing the EventPopupClose to your own needs
	public static void ChangeEventPopupClose(EventDelegate eventPopupClose) {
		ChangeEventPopupClose();
		
		instance.eventPopupClose = eventPopupClose;
	}
	
	// Changes the position of the popups
	// xPos & yPos between -1 and 1, this variables specify the regular popup position on the screen
	public static void ChangeRegularPosition(float xPos, float yPos) {
		// Converts -1..1 into UI units around the centre: with a 1280 wide scaled resolution, xPos
		// 1 gives 640, the right edge.
		instance.regularPosition = new Vector2(instance.screenResolution.x * 0.5f * xPos, instance.screenResolution.y * 0.5f * yPos);
	}
	
	public static void ChangeClosingPopupAfterEveryButtonClick(bool closeAfterEveryClick) {
		instance.closeAfterEveryClick = closeAfterEveryClick;
	}
	
	
	//
	// OTHER FUNCTIONS
	//
	
	// Returns the amount of currently open popups
	public static int GetPopupsOpenCount() {
		return instance.activePopups.Count;
	}
	
	
	//
	// PRIVATE STUFF
	//
	
	// Get the current screen resolution & saves it to a variable
	private void SetScreenResolution() {
#pragma warning disable 612
		// Scales the screen to NGUI's virtual height: activeHeight 720 on a 1080 pixel high screen
		// gives ratio 0.667, so 1920 width becomes 1280.
		var ratio 	= (float)uiRoot.activeHeight / Screen.height;
#pragma warning restore 612
		
		screenResolution.x 	= Mathf.Ceil(Screen.width  * ratio);
		screenResolution.y 	= Mathf.Ceil(Screen.height * ratio);
	}
	
	// Positions the popup to the correct resolution and to it's position in the popup stack
	private void PositionPopup(Popup popup) {
		// Place popup based on values from ChangeRegularPosition
		popup.transform.parent 		= this.transform;
		popup.transform.localScale	= new Vector3(1f, 1f, 1f);
		// The popup is already in activePopups, so Count-1 is its stack index: the first sits at
		// regularPosition, the third is shifted 20 units left and down.
		popup.transform.localPosition = new Vector3(regularPosition.x - (10 * (activePopups.Count-1)), regularPosition.y - (10 * (activePopups.Count-1)), 0f);
		
		// Change popup depths
		var initialDepth = Depth + (activePopups.Count*3);
		
		popup.BackgroundSprite.depth			= initialDepth;
		popup.Label.depth						= initialDepth+1;
		
		for(int i=0; i < popup.Buttons.Count; i++) {
			popup.Buttons[i].LabelScript.depth	= initialDepth+2;
			popup.Buttons[i].SpriteScript.depth	= initialDepth+1;
		}
	}
	
	// Checks if all components that are needed are present
	private bool IsEverythingValid(Popup popupPrefab) {
		if(uiRoot != null) {
			if(popupPrefab.BackgroundSprite != null && popupPrefab.Label != null) {
				if(popupPrefab.Buttons != null && popupPrefab.Buttons.Count > 0) {
					return true;
				}
				else {
					Debug.LogWarning("You need at least one button in your Popup-Script");
				}
			}
			else {
				Debug.LogWarning("You need a Background Sprite and a Label in your Popup-Script");
			}
		}
		
		return false;
	}
}
