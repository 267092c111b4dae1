using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the running events: collect events (items are spent for points, milestones give rewards)
/// and gift events (presents for friends).
/// </summary>
public class EventManager : MonoBehaviour
{
    #region Classes

    public class Event
    {
        public int ID;
        /// <summary> Names the event's resources (Interface/EventAtlas_Name, Interface/EventButton_Name). </summary>
        public string Name;
        /// <summary> Seconds until the event ends. </summary>
        public double TimeRemaining;
    }

    public class CollectEvent : Event
    {
        public int AmountCollected;
        /// <summary> The item spent for points. </summary>
        public int ItemID;
        public List<CollectEventMilestone> Milestones;
    }

    public class GiftEvent : Event
    {
        public int BuildingID;
    }

    public class CollectEventMilestone
    {
        public int Tier;
        public int Amount;
        public int RewardMoney;
        public int RewardDiamonds;
        public int RewardBuildingID;
        public List<ProductionManager.Item> RewardItems;
    }

    #endregion

    #region Properties

    public static List<Event> Events { get; private set; }

    #endregion

    #region Functions

    private void Awake()
    {
        Events = new List<Event>();
    }

    public static void GetEventsRequest()
    {
        NetworkRequests.GetEvents();
    }

    public static void GetEventsCallback(List<Event> events)
    {
        Events = events;

        GameManager.UpdateSpecialOffersDisplay();
    }

    /// <summary>
    /// The prefix of the event's translation keys, e.g. "event_Halloween" for
    /// "event_Halloween_overview_head".
    /// </summary>
    public static string GetEventTranslationIndex(CollectEvent collectEvent)
    {
        return "event_" + collectEvent.Name;
    }

    public static void OpenEventPage(Event eventData)
    {
        if (eventData is CollectEvent)
        {
            ((GUIEventHalloweenOverview)GameManager.GetGUIElement(typeof(GUIEventHalloweenOverview))).Initialize((CollectEvent)eventData);
        }
        else if (eventData is GiftEvent)
        {
            ((GUIEventGiftInfo)GameManager.GetGUIElement(typeof(GUIEventGiftInfo))).Initialize((GiftEvent)eventData);
        }
    }

    public static void SpendCollectEventItemsRequest(CollectEvent collectEvent, int amount)
    {
        NetworkRequests.IncreaseCollectEvent(collectEvent.ID, amount);
    }

    /// <summary>
    /// The overview is shown again with the new amount.
    /// </summary>
    public static void SpendCollectEventItemsCallback(int eventID, int newAmount)
    {
        CollectEvent collectEvent = (CollectEvent)Events.Find(obj => obj.ID == eventID);
        collectEvent.AmountCollected = newAmount;

        OpenEventPage(collectEvent);
    }

    public static void GetEventRewardsRequest(CollectEvent collectEvent)
    {
        NetworkRequests.GetEventRewards(collectEvent.ID);
    }

    /// <summary>
    /// The rewards come as gifts; the event is over and its button goes.
    /// </summary>
    public static void GetEventRewardsCallback(int eventID)
    {
        Events.RemoveAll(obj => obj.ID == eventID);

        GameManager.UpdateSpecialOffersDisplay();
    }

    private void Update()
    {
        if (Events != null)
        {
            foreach (Event eventData in Events)
            {
                if (eventData.TimeRemaining > 0)
                {
                    eventData.TimeRemaining -= Time.deltaTime;
                }
            }
        }
    }

    #endregion
}
