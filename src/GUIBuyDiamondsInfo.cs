using UnityEngine;

/// <summary>
/// Promotes the diamond shop after a level-up and sends the player to the purchase flow.
/// </summary>
public class GUIBuyDiamondsInfo : GUIBase
{
    public void OnClickBuy()
    {
        Close();
        PaymentManager.Initialize();
    }
}
