/*
 * Holds the special offers, payment bonuses and gift objects that the server reports, and sends
 * the network requests that act on them. Server data arrives through the static setters and
 * callbacks, and Update counts down each timer by frame time. Gifts become instantiated
 * BuildingGift objects placed under a parent transform and matched to server gifts by ID. The
 * static lists and the instance reference are created in Awake, so the static methods that touch
 * them need this component to have woken first.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpecialOfferManager : MonoBehaviour
{
    [SerializeField] Transform giftTransformParent;
    [SerializeField] BuildingGift giftPrefab;
    [SerializeField] GameObject particleGiftSpawn;

    /// <summary>
    /// Set in Awake; the static gift methods read the prefab, particle and parent fields through
    /// it.
    /// </summary>
    static SpecialOfferManager instance;

    public static List<Offer> ActualOffers { get; private set; }
    public static List<BuildingGift> ActualGifts { get; private set; }
    public static List<PaymentBonus> ActualPaymentBonuses { get; private set; }

    public static void SetOffers(List<Offer> offers, List<PaymentBonus> bonuses)
    {
        ActualOffers = offers;
        ActualPaymentBonuses = bonuses;
        GameManager.UpdateSpecialOffersDisplay();
    }

    public static void BuyOffer(Offer offer)
    {
        // A null TimeRemaining is never counted down, so such an offer stays buyable; a timed one
        // is buyable until the countdown goes below zero, for example 0 passes but -0.02 does not.
        if (offer.TimeRemaining == null || offer.TimeRemaining >= 0)
        {
            if (GameManager.Player.Coins >= offer.Price)
                NetworkRequests.BuySpecialOffer(offer.ID);
            else
                GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }
    }

    public static void SetGifts(List<Gift> gifts)
    {
        for (int i = 0; i < gifts.Count; i++)
        {
            Gift gift = gifts[i];
            // Existing gifts are matched by server ID so a repeated list moves them rather than
            // duplicating them.
            BuildingGift buildingGift = ActualGifts.Find(obj => obj.Gift.ID == gift.ID);

            bool addedGift = buildingGift == null;
            if (addedGift)
            {
                buildingGift = ((GameObject) Instantiate(instance.giftPrefab.gameObject)).GetComponent<BuildingGift>();
                buildingGift.Gift = gift;
                buildingGift.transform.parent = instance.giftTransformParent;
                ActualGifts.Add(buildingGift);
            }
            // Each gift is laid out one unit apart along local X by its list index, so the third
            // gift sits at (2, 0, 0) under the parent.
            buildingGift.transform.localPosition = new Vector3(i, 0, 0);
            if (addedGift) 
            {
                // Only newly created gifts get the spawn particle and the camera move; gifts that
                // already existed are just repositioned.
                Instantiate(instance.particleGiftSpawn, buildingGift.transform.position, Quaternion.identity);
                CameraController.CenterOnPoint(buildingGift.transform.position, 1);
            }
        }
    }

    public static void OpenGift(int giftID)
    {
        // The request is only sent for a gift currently held in ActualGifts; OpenGiftCallback
        // later removes and destroys it.
        if (ActualGifts.Exists(obj => obj.Gift.ID == giftID))
            NetworkRequests.OpenGift(giftID);
    }

    public static void OpenGiftCallback(int giftID)
    {
        BuildingGift actGift = ActualGifts.Find(obj => obj.Gift.ID == giftID);
        if (actGift != null)
        {
            ActualGifts.Remove(actGift);
            Destroy(actGift.gameObject);
        }
    }

    public static void ShowPaymentPopup(int buildingID, int newDiamonds)
    {
        // The shortfall is the target amount minus the player's coins, for example 120 - 50 gives
        // 70.
        int neededPayment = newDiamonds - GameManager.Player.Coins;
        ShopManager.ShopEntry buildingEntry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == buildingID);
        if (buildingEntry != null)
        {
            GUIPaymentInfo paymentGUI = (GUIPaymentInfo)GameManager.GetGUIElement(typeof(GUIPaymentInfo));
            paymentGUI.Initialize(neededPayment, buildingEntry);
        }
    }

    #region PRIVATE METHODS

    void Awake()
    {
        instance = this;
        ActualOffers = new List<Offer>();
        ActualGifts = new List<BuildingGift>();
        ActualPaymentBonuses = new List<PaymentBonus>();
    }

    void Update()
    {
        foreach (var offer in ActualOffers)
        {
            // Offers without a time limit are skipped, and the display refresh fires only on the
            // frame the timer crosses zero, since later frames fail the > 0 test.
            if (offer.TimeRemaining != null && offer.TimeRemaining > 0)
            {
                offer.TimeRemaining -= Time.deltaTime;
                if (offer.TimeRemaining <= 0)
                    GameManager.UpdateSpecialOffersDisplay();
            }
        }
        foreach (var bonus in ActualPaymentBonuses)
        {
            // When a bonus runs out, the whole offer list is requested from the server again
            // rather than removed locally.
            if (bonus.TimeRemaining > 0)
            {
                bonus.TimeRemaining -= Time.deltaTime;
                if (bonus.TimeRemaining <= 0)
                    NetworkRequests.GetSpecialOffers();
            }
        }
    }

    #endregion

    #region CLASSES

    public class Offer
    {
        public int ID;
        public string Name;
        public List<ProductionManager.Item> Items;
        public List<int> BuildingIDs;
        public int Money;
        public int Price;
        public int DiscountPercent;
        public double? TimeRemaining;
    }

    public class PaymentBonus
    {
        public int ContentID;
        public double TimeRemaining;
        public int PackageMinimum;
    }

    public class Gift
    {
        public int ID;
        public string GiverName;
    }

    #endregion
}
