/*
 * Handles the shop window's tabs. Each tab click tells ShopManager the new tab, hides every
 * overlay, and then shows the overlay whose Identifier equals ShopManager.ActualShopTab. Open sets
 * the bottom bar header to the translated shop title. Close hides the overlays and has ShopManager
 * destroy the shop elements.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// CONTROLS ACTIONS IN SHOP
/// </summary>
public class GUIShop : GUIBase {

    /// <summary>
    /// Links a shop tab to the overlay object that marks it as active.
    /// </summary>
    [Serializable]
    public class GUIShopTabs {
        public ShopManager.ShopTab Identifier;

        public GameObject TabActiveOverlay;
    }

    public List<GUIShopTabs> Tabs;

    public override void Open() {
        ((GUIBottom)GameManager.GetGUIElement(typeof(GUIBottom))).ChangeHeader(TranslationManager.GetTranslation("shop_head"));

        base.Open();
    }

    public override void Close() {
        base.Close();

        DeactivateAllTabs();

        ShopManager.DestroyShopElements();
    }



    public void OnClickFields() {
        ShopManager.ChangeShopTab(ShopManager.ShopTab.Fields);
        DeactivateAllTabs();
        ActivateActiveTab();
    }

    public void OnClickAnimals() {
        ShopManager.ChangeShopTab(ShopManager.ShopTab.Animals);
        DeactivateAllTabs();
        ActivateActiveTab();
    }

    public void OnClickBuildings() {
        ShopManager.ChangeShopTab(ShopManager.ShopTab.Buildings);
        DeactivateAllTabs();
        ActivateActiveTab();
    }

    public void OnClickDecoration() {
        ShopManager.ChangeShopTab(ShopManager.ShopTab.Decoration);
        DeactivateAllTabs();
        ActivateActiveTab();
    }

    public void OnClickTools() {
        ShopManager.ChangeShopTab(ShopManager.ShopTab.Tools);
        DeactivateAllTabs();
        ActivateActiveTab();
    }

    /// <summary>
    /// Redraws the overlays from ShopManager's current tab without changing the tab.
    /// </summary>
    public void UpdateTabs() {
        DeactivateAllTabs();
        ActivateActiveTab();
    }



    private void ActivateActiveTab() {
        // Tabs must contain an entry for ShopManager.ActualShopTab. Find returns null when none
        // matches, and reading TabActiveOverlay then throws.
        Tabs.Find(obj => obj.Identifier == ShopManager.ActualShopTab).TabActiveOverlay.SetActive(true);
    }

    private void DeactivateAllTabs() {
        for (int i = 0; i < Tabs.Count; i++) {
            Tabs[i].TabActiveOverlay.SetActive(false);
        }
    }
}
