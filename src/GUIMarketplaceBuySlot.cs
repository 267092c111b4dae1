/*
 * Window that offers one more marketplace slot. It opens only when a current marketplace exists
 * and shows that marketplace's slot price; the buy button sends the request and closes the window.
 */
using UnityEngine;

public class GUIMarketplaceBuySlot : GUIBase
{
    [SerializeField]
    private UILabel labelPrice;

    public override void Open()
    {
        if (MarketplaceManager.ActualMarketplace != null)
        {
            base.Open();

            labelPrice.text = MarketplaceManager.ActualMarketplace.MarketplaceSlotPrice.ToString();
        }
    }

    public void OnClickBuy()
    {
        MarketplaceManager.BuySlotRequest();

        Close();
    }
}
