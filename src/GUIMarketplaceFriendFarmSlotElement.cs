/*
 * One offer in a friend's marketplace. Initialize shows the icon, amount, price and buy button
 * when the slot holds an item whose recipe level the player has reached; otherwise it shows only
 * the no-offer text. Buying asks for confirmation in a Yes/No popup, and the Yes answer leads to
 * OnConfirm, which sends the buy request for the stored slot.
 */
using UnityEngine;

public class GUIMarketplaceFriendFarmSlotElement : MonoBehaviour
{
    [SerializeField]
    private UISprite spriteIcon;
    [SerializeField]
    private UILabel labelAmount;
    [SerializeField]
    private UILabel labelPrice;
    [SerializeField]
    private UILabel labelNoOfferDesc;
    [SerializeField]
    private UIButton buttonBuy;

    private MarketplaceManager.MarketplaceSlot marketplaceSlot;

    public void Initialize(MarketplaceManager.MarketplaceSlot marketplaceSlot)
    {
        this.marketplaceSlot = marketplaceSlot;

        // A null slot and a slot without an item are handled the same way as a level the player
        // has not reached.
        if (marketplaceSlot != null && marketplaceSlot.Item != null)
        {
            ProductionManager.Recipe recipe = ProductionManager.Recipes.Find(R => R.Item.ID == marketplaceSlot.Item.ID);

            // The offer is shown only if the first recipe that makes the item needs a level no
            // higher than the player's. A level 12 recipe stays hidden for a level 10 player.
            if (recipe.Level <= GameManager.Player.Level)
            {
                SetGameObjectStates(true);

                spriteIcon.spriteName = "Icon_" + marketplaceSlot.Item.ID;
                labelAmount.text = marketplaceSlot.Item.Amount.ToString();
                labelPrice.text = marketplaceSlot.Item.Price.ToString();
            }
            else
            {
                SetGameObjectStates(false);
            }
        }
        else
            SetGameObjectStates(false);
    }

    /// <summary>
    /// The no-offer text always takes the opposite state of the other three parts, so only one of
    /// the two states is visible.
    /// </summary>
    private void SetGameObjectStates(bool stateEnabled)
    {
        labelAmount.gameObject.SetActive(stateEnabled);
        spriteIcon.gameObject.SetActive(stateEnabled);
        buttonBuy.gameObject.SetActive(stateEnabled);
        labelNoOfferDesc.gameObject.SetActive(!stateEnabled);
    }

    public void OnClickBuy()
    {
        // %%VARIABLE1%% gets the offered amount and %%VARIABLE2%% gets the price, both from the
        // slot stored by Initialize.
        string popupText = TranslationManager.GetTranslation("marketplace_friendFarm_buyOffer").Replace("%%VARIABLE1%%", marketplaceSlot.Item.Amount.ToString());
        popupText = popupText.Replace("%%VARIABLE2%%", marketplaceSlot.Item.Price.ToString());

        PopupManager.ChangePopupNumber(1);
        // The Yes button holds this component and the string OnConfirm, so the confirmation
        // reaches OnConfirm below. The popup is created while the popup number is 1.
        PopupManager.NewPopup(popupText, new PopupManager.PopupButton(TranslationManager.GetTranslation("Yes"), this, "OnConfirm"),
                                            new PopupManager.PopupButton(TranslationManager.GetTranslation("No"), null, string.Empty));
        PopupManager.ChangePopupNumber(0);
    }

    public void OnConfirm()
    {
        MarketplaceManager.BuyMarketplaceOfferRequest(marketplaceSlot);
    }
}
