using UnityEngine;

/// <summary>
/// Confirmation popup for speeding up the truck with a cost.
/// </summary>
public class GUITruckAccelerate : GUIBase
{
    [SerializeField]
    private UILabel labelDiamondAmount;

    private int cost { get; set; }

    public void Initialize(int costDiamonds)
    {
        Open();
        cost = costDiamonds;
        labelDiamondAmount.text = cost.ToString();
    }

    #region callbacks

    public void OnClickAccelerate()
    {
        // The cost is shown in the diamond label and compared against the player's coins, the diamonds.
        if (GameManager.Player.Coins >= cost)
        {
            TradingManager.AccelerateTruckRequest();
        }
        else
        {
            //not enough coins
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }

        // The popup closes after either outcome.
        Close();
    }

    #endregion

    void OnApplicationPause(bool pauseStatus)
    {
        // Closed on resume, because the shown cost may be stale after time has passed in the
        // background.
        if (!pauseStatus)
        {
            Close();
        }
    }
}
