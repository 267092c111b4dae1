/*
 * Adds a present marker to a building on a friend's farm. On Start it caches the Building
 * component and creates a floating display whose button calls OnClickPresent. Initialize must set
 * Data before any click, because the click reads Data.IsActive. An active present requests the
 * possible friend presents, and otherwise the gift overview opens.
 */
using UnityEngine;

public class FriendFarmPresentBuilding : MonoBehaviour
{
    private UIObjectInfoDisplay presentDisplay;

    public Building Building { get; private set; }
    public VisitFriendManager.FriendFarmPresentObject Data { get; private set; }

    private void Start()
    {
        Building = GetComponent<Building>();

        SetPresentDisplay(true);
    }

    public void Initialize(VisitFriendManager.FriendFarmPresentObject friendFarmPresentObject)
    {
        Data = friendFarmPresentObject;
    }

    public void OnClickPresent()
    {
        if (Data.IsActive)
            VisitFriendManager.GetPossibleFriendPresentsRequest(this);
        else((GUIEventGiftOverview)GameManager.GetGUIElement(typeof(GUIEventGiftOverview))).Initialize();
        
    }

    public void RemovePresent()
    {
        // Only the flag is cleared; the floating display stays in place.
        Data.IsActive = false;
    }

    private void SetPresentDisplay(bool setActive)
    {
        if (setActive)
        {
            if (presentDisplay == null)
            {
                presentDisplay = ObjectInfoDisplayManager.CreatePresentDisplay(transform);
                presentDisplay.ChangeButtonEvent(new EventDelegate(this, "OnClickPresent"));
                presentDisplay.SetMoveAction(new Vector3(0, 1.25f, 0), 1, false);
            }
        }
        else if (presentDisplay != null)
        {
            ObjectInfoDisplayManager.DestroyDisplay(presentDisplay);
        }
    }
}
