/*
 * Shows a visited friend's marketplace. Open looks up the friend by the visited ID. Only if both
 * the marketplace and the friend are found does it open, switch the player data display to
 * currency, and fill in the avatar, name, level, message and slot elements. Close switches the
 * player data display back to nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIMarketplaceFriendFarmOverview : GUIBase
{
    [SerializeField]
    private List<GUIMarketplaceFriendFarmSlotElement> slotElements;
    [SerializeField]
    private UISprite spriteCharacter;
    [SerializeField]
    private UILabel labelName;
    [SerializeField]
    private UILabel labelLevel;
    [SerializeField]
    private UILabel labelDescription;

    public override void Open()
    {
        // ActualVisitedFriendID is read with .Value, so this window expects a friend to be visited
        // when it opens.
        RelationsManager.RelatedPlayer relatedPlayer = RelationsManager.PlayersFriend.Find(P => P.ID == GameManager.ActualVisitedFriendID.Value);

        if (MarketplaceManager.ActualMarketplace != null && relatedPlayer != null)
        {
            base.Open();

            ((GUIPlayerData)GameManager.GetGUIElement(typeof(GUIPlayerData))).SetDisplayMode(GUIPlayerData.DisplayMode.Currency);

            spriteCharacter.spriteName = "Kunde_" + relatedPlayer.Avatar;
            labelName.text = relatedPlayer.Name;
            labelLevel.text = relatedPlayer.Level.ToString();
            labelDescription.text = MarketplaceManager.ActualMarketplace.Message;

            // Slot elements past the number of marketplace slots get null, which shows their
            // no-offer state. With 6 elements and 4 slots, elements 4 and 5 are empty.
            for (int i = 0; i < slotElements.Count; i++)
            {
                if (i < MarketplaceManager.ActualMarketplace.MarketplaceSlots.Count)
                    slotElements[i].Initialize(MarketplaceManager.ActualMarketplace.MarketplaceSlots[i]);
                else
                    slotElements[i].Initialize(null);
            }
        }
    }

    public override void Close()
    {
        ((GUIPlayerData)GameManager.GetGUIElement(typeof(GUIPlayerData))).SetDisplayMode(GUIPlayerData.DisplayMode.Nothing);

        base.Close();
    }
}
