/*
 * Sets up the truck leasing window. Open hides every display, then chooses which displays to show
 * from the player's current trucks, and fills the lease buttons with the leasing types of the
 * truck that can still be leased. Update refreshes the remaining-time labels of trucks 2 and 3
 * every frame. OnClickLease sends the ID stored on the clicked button. The displays list is read
 * at fixed indices 0 to 5 and labelsTime at 0 and 1, so those lists need at least that many
 * entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUILeaseTruck : GUIBase
{
    [SerializeField]
    private List<GUILeaseTruck.LeaseButton> leaseButtons;
    [SerializeField]
    private List<GameObject> displays;
    [SerializeField]
    private List<UILabel> labelsTime;
    [SerializeField]
    private UISprite spriteTruck;

    [System.Serializable]
    private class LeaseButton
    {
        [SerializeField]
        public UIButton ButtonLease;
        [SerializeField]
        public UILabel LabelTime;
        [SerializeField]
        public UILabel LabelCost;
        [SerializeField]
        public UILabel LabelDiscount;

        /// <summary>
        /// Leasing type ID written by ShowLeasingCost and sent by OnClickLease when this button is
        /// pressed.
        /// </summary>
        public int ID { get; set; }
    }

    public override void Open()
    {
        base.Open();

        displays.ForEach(obj => obj.SetActive(false));

        // With three or more trucks, no lease costs are filled in. Otherwise, owning truck 2
        // offers the leasing types for truck 3, owning truck 3 offers those for truck 2, and
        // owning neither also offers those for truck 2.
        if (TradingManager.Trucks.Count >= 3)
        {
            displays[1].SetActive(true);
            // Here both displays are shown at two different heights. When either one is shown
            // alone below, it is placed at the origin.
            displays[1].transform.localPosition = new Vector3(0, 270, 0);

            displays[2].SetActive(true);
            displays[2].transform.localPosition = new Vector3(0, 80, 0);

            displays[5].SetActive(true);
        }
        else if (TradingManager.Trucks.Exists(T => T.ID == 2))
        {
            displays[0].SetActive(true);
            displays[1].SetActive(true);
            displays[1].transform.localPosition = Vector3.zero;

            displays[4].SetActive(true);
            spriteTruck.spriteName = "truck_red";

            ShowLeasingCost(TradingManager.LeasingTypes.FindAll(L => L.TruckID == 3));
        }
        else if (TradingManager.Trucks.Exists(T => T.ID == 3))
        {
            displays[0].SetActive(true);
            displays[2].SetActive(true);
            displays[2].transform.localPosition = Vector3.zero;

            displays[4].SetActive(true);
            spriteTruck.spriteName = "truck_yellow";

            ShowLeasingCost(TradingManager.LeasingTypes.FindAll(L => L.TruckID == 2));
        }
        else
        {
            displays[3].SetActive(true);
            displays[0].SetActive(true);
            spriteTruck.spriteName = "truck_yellow";

            ShowLeasingCost(TradingManager.LeasingTypes.FindAll(L => L.TruckID == 2));
        }
    }

    private void ShowLeasingCost(List<TradingManager.LeasingType> leasingTypes)
    {
        // Runs over every lease button and reads leasingTypes at the same index. There must be at
        // least as many matching leasing types as buttons: three buttons need three entries with
        // the chosen TruckID.
        for (int i = 0; i < leaseButtons.Count; i++)
        {
            leaseButtons[i].LabelTime.text = leasingTypes[i].Duration.ConvertSecondsToTimeString(TimeAddon.TimeFormatOptions.HoursMinutesSeconds);
            leaseButtons[i].LabelCost.text = leasingTypes[i].Cost.ToString();

            // The discount label is shown only for a positive discount, so 20 is shown as 20%. It
            // is hidden otherwise, so a value from an earlier call does not stay on screen.
            if (leasingTypes[i].Discount > 0)
            {
                leaseButtons[i].LabelDiscount.gameObject.SetActive(true);

                leaseButtons[i].LabelDiscount.text = leasingTypes[i].Discount + "%";
            }
            else
                leaseButtons[i].LabelDiscount.gameObject.SetActive(false);

            leaseButtons[i].ID = leasingTypes[i].ID;
        }
    }

    private void Update()
    {
        foreach (TradingManager.Truck truck in TradingManager.Trucks)
        {
            if (truck.ID == 2)
            {
                // The leasing duration is cast to int before it is formatted as hours, minutes and
                // seconds, so any fraction is dropped.
                labelsTime[0].text = ((int)truck.LeasingDuration).ConvertSecondsToTimeString(TimeAddon.TimeFormatOptions.HoursMinutesSeconds);
            }
            else if (truck.ID == 3)
            {
                labelsTime[1].text = ((int)truck.LeasingDuration).ConvertSecondsToTimeString(TimeAddon.TimeFormatOptions.HoursMinutesSeconds);
            }
        }
    }

    private void ShowRemainingLeasingTime(int truckIndex)
    {
    }

    public void OnClickLease()
    {
        // UIButton.current is the button that fired this handler. The lease button whose
        // ButtonLease matches it supplies the ID.
        LeaseButton leaseButton = leaseButtons.Find(O => O.ButtonLease == UIButton.current);

        TradingManager.LeaseTruckRequest(leaseButton.ID);

        Close();
    }
}
