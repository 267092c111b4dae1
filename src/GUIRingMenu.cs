using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// RIGHT OVERLAY WITH RECIPES AND PRODUCTIONS
/// </summary>
public class GUIRingMenu : GUIBase {

    /// <summary>
    /// TWO TYPES OF GAMEOBJECTS
    /// </summary>

    [SerializeField]
    private List<GUIRingMenuRecipe> RingMenuRecipes;

    /// <summary>
    /// One slot object per recipe shown on a page; its count is the page size, so a zero-length
    /// list makes the page count divide by zero.
    /// </summary>
    [SerializeField]
    private List<GUIRingMenuProduction> RingMenuProductions;


    [SerializeField]
    private UIButton ScrollDownButton;
    [SerializeField]
    private UIButton ScrollUpButton;

    [SerializeField]
    private UISprite spriteDropArea;

    [SerializeField]
    private UIGrid gridProductions;

    /// <summary>
    /// TO COUNT HOW MUCH PAGES ARE AVAILABLE
    /// </summary>
    private int maxRecipePages { get { return Mathf.CeilToInt((float)actualRecipes.Count / (float)RingMenuRecipes.Count); } }
    /// <summary>
    /// STARTING ON 0
    /// </summary>
    private int recipePage;


    /// <summary>
    /// TO COMPARE RECIPES STATE AND SAVE RECIPE PAGE
    /// </summary>
    private List<ProductionManager.Recipe> actualRecipes;
    /// <summary>
    /// TO COMPARE PRODUCTIONS STATE AND SAVE RECIPE PAGE
    /// </summary>
    private List<ProductionManager.Production> actualProductions;
    /// <summary>
    /// SHOW RECIPES AND PRODUCTIONS
    /// </summary>
    /// <param name="recipes"></param>
    public void Initialize(List<ProductionManager.Recipe> recipes, List<ProductionManager.Production> productions) {
        //IF ITS ARE ACTUAL RECIPES OR NEW ONES
        if (actualRecipes != null) recipePage = actualRecipes.Count != recipes.Count || !actualRecipes.TrueForAll(obj => recipes.Exists(obj2 => obj.ID.Equals(obj2.ID))) ? 0 : recipePage;

        // Stored before drawing, since the page count and the recipe slots both read these lists.
        actualRecipes = recipes;
        actualProductions = productions;

        // Productions are drawn first; a slot in the Next state reads the recipe currently held by
        // a press or drag.
        ShowProductions();
        ShowRecipes(recipePage);
        ShowDropAreaSymbol();
    }

    /// <summary>
    /// SEND REQUEST TO PRODUCE ITEM
    /// </summary>
    /// <param name="recipe"></param>
    public void ProduceItem(ProductionManager.Recipe recipe) {
        ProductionManager.ProduceItemRequest(recipe);
    }

    /// <summary>
    /// CLOSE RING MENU
    /// </summary>
    public void OnClickClose() {
        GUIRingMenuRecipe.ForceRelease();
        GameManager.CloseOpenWindow();
    }
    
    /// <summary>
    /// CHANGE RECIPES TO NEXT SET
    /// </summary>
    public void PageUp() {
        ShowRecipes(recipePage + 1);
    }
    /// <summary>
    /// CHANGE RECIPES TO LAST SET
    /// </summary>
    public void PageDown() {
        ShowRecipes(recipePage - 1);
    }


    /// <summary>
    /// CHANGES TO SYMBOL BY TYPE OF THE BUILDING
    /// </summary>
    private void ShowDropAreaSymbol() {
        if (GameManager.SelectedBuilding is BuildingProduction) {
            spriteDropArea.spriteName = BuildingHoverController.symbolProduce;
        } else if (GameManager.SelectedBuilding is BuildingField) {
            spriteDropArea.spriteName = BuildingHoverController.symbolPlant;
        } else if (GameManager.SelectedBuilding is BuildingStable) {
            spriteDropArea.spriteName = BuildingHoverController.symbolFeed;
        }
    }

    /// <summary>
    /// SHOW RECIPES AT PAGE X
    /// </summary>
    /// <param name="page"></param>
    private void ShowRecipes(int page) {
        recipePage = page;

        // Up is enabled only while a later page exists. Example: 7 recipes over 3 slots gives 3
        // pages, so page 2 is the last.
        ScrollUpButton.isEnabled = recipePage < maxRecipePages - 1;
        ScrollDownButton.isEnabled = recipePage > 0;

        for (int i = 0; i < RingMenuRecipes.Count; i++) {
            // Page-relative index into the full list. Example: page 1 with 3 slots maps slot 0 to
            // recipe 3.
            int id = recipePage * RingMenuRecipes.Count + i;
            if (id < actualRecipes.Count) {
                RingMenuRecipes[i].Initialize(actualRecipes[id], spriteDropArea);
            } else {
                // Slots past the end of the list are hidden by passing null.
                RingMenuRecipes[i].Initialize(null, null);
            }
        }
    }

    /// <summary>
    /// SHOW PRODUCTIONS ON RINGMENU
    /// </summary>
    private void ShowProductions() {
        // Slots are filled in this order: running productions, then free slots, then at most one
        // upgrade slot, then hidden ones.
        int availableSlots = ProductionManager.GetAvailableSlots(GameManager.SelectedBuilding);
        bool showUpgrade = false;
        //TRUE WHEN PREVIOUS PRODUCTION GRAPHIC IS ACTIVE - FALSE IF ITS THE FIRST ONE
        bool showOneEmpty = false;
        for (int i = 0; i < RingMenuProductions.Count; i++) {
            if (i < actualProductions.Count) { //SHOWS PRODUCTION
                RingMenuProductions[i].Initialize(actualProductions[i]);
            } else if (availableSlots > i) {  //SHOWS EMPTY PRODUCTION - IF ONLY ONE SHOW NEXT PRODUCTION
                // Only the first free slot gets the Next state, which previews the chosen recipe;
                // any later free slots stay Empty.
                if (showOneEmpty) {
                    RingMenuProductions[i].Initialize(GUIRingMenuProduction.GUIRingMenuProductionState.Empty);
                } else {
                    RingMenuProductions[i].Initialize(GUIRingMenuProduction.GUIRingMenuProductionState.Next);
                    showOneEmpty = true;
                }
            } else {//SHOWS AVAILABLE UPGRADES
                // Looked up on every loop pass past the free slots, but the flag lets only the
                // first such slot show the plus.
                UpgradeManager.Upgrade upgrade = UpgradeManager.GetUpgrade(GameManager.SelectedBuilding.Data.ID.Value);
                if (upgrade != null && !showUpgrade) {
                    RingMenuProductions[i].Initialize(GUIRingMenuProduction.GUIRingMenuProductionState.Upgrade);
                    showUpgrade = true;
                } else {
                    RingMenuProductions[i].Initialize(GUIRingMenuProduction.GUIRingMenuProductionState.None);
                }
            }

            // The grid is repositioned after each slot because None and Upgrade can deactivate
            // slots, and deactivated slots leave gaps.
            gridProductions.repositionNow = true;
            gridProductions.Reposition();
        }
    }

}
