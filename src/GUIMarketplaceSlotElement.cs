/*
 * Draws one marketplace slot. The slot overload shows an owned slot as filled or empty, and the
 * int overload shows a locked slot with its purchase cost. Clicks route to removal, insertion,
 * slot purchase or upgrade, depending on which state is shown.
 */
using UnityEngine;

public class GUIMarketplaceSlotElement : MonoBehaviour
{
    [SerializeField] private GameObject slotActive;
    [SerializeField] private GameObject slotInactive;

    [SerializeField] private UISprite spriteStackyardPositive;
    [SerializeField] private UISprite spriteStackyardNegative;
    [SerializeField] private UISprite spriteIcon;
    [SerializeField] private UISprite spriteInsert;
	[SerializeField] private UILabel labelStackyard;
    [SerializeField] private UILabel labelPrice;
    [SerializeField] private UILabel labelSlotCost;
	[SerializeField] private UIButton buttonUpgrade;

    private MarketplaceManager.MarketplaceSlot marketplaceSlot;

    public void Initialize(MarketplaceManager.MarketplaceSlot marketplaceSlot)
    {
        // The slot is stored before the null check. A null slot leaves every visual as it was.
        this.marketplaceSlot = marketplaceSlot;
        if (marketplaceSlot != null)
        {
            slotActive.SetActive(true);
            slotInactive.SetActive(false);

            // A filled slot shows the item's icon, price and amount against capacity. An empty
            // slot shows the insert sprite and "0/capacity".
            if (marketplaceSlot.Item != null)
            {
                spriteIcon.gameObject.SetActive(true);
                spriteInsert.gameObject.SetActive(false);
                labelPrice.gameObject.SetActive(true);
                spriteStackyardPositive.gameObject.SetActive(true);
                spriteStackyardNegative.gameObject.SetActive(false);

                spriteIcon.spriteName = "Icon_" + marketplaceSlot.Item.ID;
                labelPrice.text = marketplaceSlot.Item.Price.ToString();
                labelStackyard.text = marketplaceSlot.Item.Amount + "/" + marketplaceSlot.Capacity;
            }
            else
            {
                spriteIcon.gameObject.SetActive(false);
                spriteInsert.gameObject.SetActive(true);
                labelPrice.gameObject.SetActive(false);
                spriteStackyardPositive.gameObject.SetActive(false);
                spriteStackyardNegative.gameObject.SetActive(true);
                labelStackyard.text = "0/" + marketplaceSlot.Capacity;
            }
			// The upgrade button only appears when the slot has a larger capacity to upgrade to.
			buttonUpgrade.gameObject.SetActive(marketplaceSlot.UpgradeNewCapacity > 0);
        }
    }
	
	/// <summary>
	/// Used for slots the player does not own yet: only the inactive view and its cost are shown.
	/// </summary>
	public void Initialize(int slotCost)
	{
	    slotActive.SetActive(false);
	    slotInactive.SetActive(true);
	    labelSlotCost.text = slotCost.ToString();
	}

    /// <summary>
    /// Needs a slot set through the first Initialize. A filled slot leads to removal and an empty
    /// one to product selection.
    /// </summary>
    public void OnClickActiveSlot()
    {
        if (marketplaceSlot.Item != null)
            MarketplaceManager.InitializeProductRemoval(marketplaceSlot);
        else
            MarketplaceManager.InitializeProductSelection(marketplaceSlot);
    }

    public void OnClickInactiveSlot()
    {
        GameManager.GetGUIElement(typeof(GUIMarketplaceBuySlot)).Open();
    }
	
	public void OnClickUpgradeSlot()
	{
		MarketplaceManager.InitializeSlotUpgrade(marketplaceSlot);
	}
}
