/*
 * Upgrade popup for a building. Initialize opens the window, stores the upgrade data and fills the
 * header, icon, description and button text. For a storage building with a new capacity, it also
 * shows a capacity bar and the capacity gain. It then spreads the upgrade costs over the cost
 * slots. OnClickUpgrade later reads the stored data to decide between sending the upgrade request
 * and opening the not-enough-currency window.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIUpgradeMenu : GUIBase
{
    //--- Editor Properties ---------------------------
    [SerializeField]
    private UILabel labelHeader;
    [SerializeField]
    private UILabel labelDescription;
    [SerializeField]
    private UISprite spriteIconBuilding;
    [SerializeField]
    private UILabel labelStorageIncrease;
    [SerializeField]
    private UILabel labelUpgradeButton;
    [SerializeField]
    private UISimpleBar barStorage;
    [SerializeField]
    private List<GUIItemCost> itemCostElements;

    //--- Fields ---------------------------------

    private UpgradeManager.Upgrade upgradeData;

    #region Unity events

    void Awake()
    {
        // Awake leaves the bar on, and Initialize then shows or hides it depending on the
        // building.
        barStorage.gameObject.SetActive(true);
    }

    #endregion

    #region Open & Close

    public void Initialize(UpgradeManager.Upgrade upgradeData, BuildingManager.BuildingData buildingData)
    {
        Open();

        this.upgradeData = upgradeData;

        // The storage layout is used only when the selected building is a BuildingStorage and the
        // upgrade carries a new capacity. Every other upgrade takes the generic branch below.
        if (GameManager.SelectedBuilding is BuildingStorage && upgradeData.NewCapacity.HasValue)
        {
            labelStorageIncrease.gameObject.SetActive(true);
            barStorage.gameObject.SetActive(true);
            
            bool isSilo = ((BuildingStorage)GameManager.SelectedBuilding).IsSilo;

            barStorage.MaxValue = upgradeData.NewCapacity.Value;
            barStorage.CurrentValue = ProductionManager.GetItemAmount(isSilo);
            // The gain is the new capacity minus the current capacity of the matching store. For
            // example, a new capacity of 150 with a silo capacity of 100 gives "+50".
            int difference = upgradeData.NewCapacity.Value - (isSilo ? ProductionManager.SiloCapacity : ProductionManager.ShelterCapacity);

            labelStorageIncrease.text = "+" + difference;
            labelDescription.text = isSilo ?
                TranslationManager.GetTranslation("popup_upgradeSilo_desc") : TranslationManager.GetTranslation("popup_upgradeShelter_desc");
            labelUpgradeButton.text = TranslationManager.GetTranslation("popup_upgradeStorage_btn");
        }
        else
        {
            labelStorageIncrease.gameObject.SetActive(false);
            barStorage.gameObject.SetActive(false);
            labelDescription.text = TranslationManager.GetTranslation("popup_upgrade_desc");
            labelUpgradeButton.text = TranslationManager.GetTranslation("popup_upgrade_btn");
        }

        labelHeader.text = TranslationManager.GetTranslation("popup_upgrade").Replace("%%VARIABLE%%", TranslationManager.GetTranslation(buildingData.Name));
        spriteIconBuilding.spriteName = "Icon_b_" + buildingData.Type;



        bool enoughResources = true;

        bool moneyTaken = false, coinsTaken = false;

        // Slots are filled in a fixed order: first each upgrade item, then one slot for money if
        // it is above zero, then one for coins if above zero, and the rest are hidden. For
        // example, 2 items plus money and coins over 5 slots gives items in slots 0 to 1, money in
        // 2, coins in 3, and 4 hidden. Costs beyond the slot count are not shown.
        for (int i = 0; i < itemCostElements.Count; i++)
        {
            if (i < upgradeData.Items.Count)
            {
                itemCostElements[i].gameObject.SetActive(true);
                enoughResources &= itemCostElements[i].Initialize(
                    "Icon_" + upgradeData.Items[i].ID.ToString(),
                    ProductionManager.GetItem(upgradeData.Items[i].ID).Amount,
                    upgradeData.Items[i].Amount);
            }
            else if (upgradeData.Money > 0 && !moneyTaken)
            {
                moneyTaken = true;
                itemCostElements[i].gameObject.SetActive(true);
                enoughResources &= itemCostElements[i].Initialize("upcoin", GameManager.Player.Money, upgradeData.Money);
            }
            else if (upgradeData.Coins > 0 & !coinsTaken)
            {
                coinsTaken = true;
                itemCostElements[i].gameObject.SetActive(true);
                enoughResources &= itemCostElements[i].Initialize("Diamant", GameManager.Player.Coins, upgradeData.Coins);
            }
            else
            {
                itemCostElements[i].gameObject.SetActive(false);
            }
        }
    }

    #endregion

    #region Action events

    public void OnClickUpgrade()
    {
        // Only the coin cost is compared here before the request is sent. Either way the menu
        // closes afterwards.
        if (this.upgradeData.Coins <= GameManager.Player.Coins)
        {
            UpgradeManager.UpgradeBuildingRequest();
        }
        else
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }

        Close();
    }

    #endregion
}
