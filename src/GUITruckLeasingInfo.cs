/*
 * Small window that counts down a truck's leasing time. It opens from Initialize and refreshes the
 * label every frame.
 */
using UnityEngine;

public class GUITruckLeasingInfo : GUIBase
{
    [SerializeField]
    private UILabel labelTime;

    /// <summary>
    /// Stores a position in TradingManager.Trucks, not the truck itself.
    /// </summary>
    private int truckIndex;

    public void Initialize(int truckIndex)
    {
        this.truckIndex = truckIndex;
        labelTime.text = TimeAddon.ConvertSecondsToTimeString((int)TradingManager.Trucks[truckIndex].LeasingDuration, TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false);
        Open();
    }

    private void Update()
    {
        // If the list has shrunk below the stored index, the window closes itself instead of
        // reading past the end.
        if (truckIndex < TradingManager.Trucks.Count)
        {
            labelTime.text = TimeAddon.ConvertSecondsToTimeString((int)TradingManager.Trucks[truckIndex].LeasingDuration, TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false);
        }
        else
        {
            Close();
        }
    }
}
