using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// RINGMENU BUTTON OF A RECIPE WITH DRAGDROP
/// </summary>
public class GUIRingMenuRecipe : UIDragDropItem {

    /// <summary>
    /// The number of elements caps how many ingredients can be shown; extra ingredients stay
    /// hidden.
    /// </summary>
    [SerializeField]
    private List<IngredientElement> ingredientElements = new List<IngredientElement>();

    /// <summary>
    /// STACK OF RECIPES THAT ARE MOVING -> NECESSARY TO ESCAPE MOVEMENT WHEN MENU CLOSE
    /// </summary>
    private static List<GUIRingMenuRecipe> actualDraggingRecipe = new List<GUIRingMenuRecipe>();

    [SerializeField]
    private UISprite icon;

    [SerializeField]
    private UISprite spriteLock;
    [SerializeField]
    private UILabel labelAmount;

    [SerializeField]
    private UIImageButton button;

    [SerializeField]
    private Color colorNotEnoughItems;

    [HideInInspector]
    public ProductionManager.Recipe Data;
    /// <summary>
    /// AREA FOR DROP RECIPE
    /// </summary>
    [HideInInspector]
    public GameObject DropArea;

    [HideInInspector]
    public EventDelegate ReleasedInAreaAction;

    /// <summary>
    /// // ID OF RECIPE TO IDENTIFY CLOSE OR NOT
    /// </summary>
    public int RecipeID { get { return Data != null ? Data.ID : -1; } }

    /// <summary>
    /// CHECK IF ALL ITEMS ARE AVAILABLE
    /// </summary>
    private bool enoughItems { get {
            // Only checks that each ingredient has an amount above zero; the required quantity is
            // not compared.
            return Data.Ingredients.TrueForAll(obj => ProductionManager.Items.Find(obj2 => obj2.ID == obj.ID && obj2.Amount > 0) != null);
        }
    }

    /// <summary>
    /// COMPARE LEVEL OF RECIPE (WHICH LOADED FROM SERVER ON OPENING MENU) WITH ACTUAL LEVEL OF USER TO DISABLE PRODUCTION WITHOUT RELOADING REQUEST
    /// </summary>
    private bool enoughLevel { get {
            return Data.Level <= GameManager.Player.Level;
        }
    }

    /// <summary>
    /// TO GET RECIPE ICONS FOR BUTTON AND NEXT PRODUCTION
    /// </summary>
    public static ProductionManager.Recipe ActualChosenRecipe { get; private set; }

    /// <summary>
    /// SHOW DATA FOR RINGMENUPRODUCTION AND SET ICON
    /// </summary>
    /// <param name="recipe">DATA</param>
    /// <param name="dropArea">SAVE DROPAREA FOR RECIPE TO DRAG</param>
    public void Initialize(ProductionManager.Recipe recipe, UISprite dropArea) {
        //DEACTIVATE ALL WHILE DISPLAY IS CHANGING
        HideIngredients();


        if (recipe != null) {
            gameObject.SetActive(true);

            // The recipe is reassigned only here; a drag reads Data at release.
            Data = recipe; //AVOID CHANGING DATA DURING DRAG!
            icon.spriteName = "Icon_" + recipe.Item.ID; //LOAD NEW ICON FOR BUTTON
            // dropArea must be non-null whenever recipe is set.
            DropArea = dropArea.gameObject;

            icon.color = enoughLevel && enoughItems ? Color.white : colorNotEnoughItems;

            spriteLock.gameObject.SetActive(!enoughLevel);
            labelAmount.gameObject.SetActive(enoughLevel);
            // The Find result is not checked for null, so the produced item must be present in
            // Items.
            if (enoughLevel) labelAmount.text = ProductionManager.Items.Find(obj => obj.ID == recipe.Item.ID).Amount.ToString();
            // Disabling the component blocks dragging a recipe whose level is too high.
            enabled = enoughLevel;
        } else {
            Data = null;
            gameObject.SetActive(false);
            spriteLock.gameObject.SetActive(false);
            labelAmount.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// TO DISPLAY INGREDIENTS AT RECIPE
    /// </summary>
    /// <param name="isDown"></param>
    public void OnPress(bool isDown) {
        if (isDown) {
            ShowIngredients();
        } else {
            HideIngredients();
        }
    }


    /// <summary>
    /// RELEASE ALL RECIPES THAT ARE DRAGGED AT THE MOMENT
    /// </summary>
    public static void ForceRelease() {
        if (actualDraggingRecipe != null) {
            while (actualDraggingRecipe.Count > 0) {
                // The release removes item [0] from the list, which is what ends this loop; a
                // release that left it in the list would loop forever.
                actualDraggingRecipe[0].OnDragDropRelease(actualDraggingRecipe[0].gameObject);
            }
        }
    }


    protected override void OnDragDropStart() {
        //SHARE PRESS COMPONENT ON BUTTON
        button.isEnabled = false;
        //SHARE PRESS COMPONENT ON BUTTON

        actualDraggingRecipe.Add(this);
        ShowIngredients();
        base.OnDragDropStart();
    }

    protected override void OnDragDropMove(Vector3 delta) {
        if (UICamera.hoveredObject == DropArea) {
            HighlightBuilding();
        } else {
            ResetHighlightAtBuilding();
        }

        base.OnDragDropMove(delta);
    }

    protected override void OnDragDropRelease(GameObject surface) {
        // The drop area needs a TweenScale component.
        DropArea.GetComponent<TweenScale>().PlayReverse();

        //SHARE PRESS COMPONENT ON BUTTON
        button.isEnabled = true;
        //SHARE PRESS COMPONENT ON BUTTON

        actualDraggingRecipe.Remove(this);
        HideIngredients();
        
        // The level is checked again at drop time, because the player's level can change after the
        // menu opened.
        if (surface == DropArea && enoughLevel) {
            // The tutorial's delegate (set only during the tutorial) runs before the production request is sent.
            if (ReleasedInAreaAction != null) ReleasedInAreaAction.Execute();

            ((GUIRingMenu)GameManager.GetGUIElement(typeof(GUIRingMenu))).ProduceItem(Data);
        }

        ResetHighlightAtBuilding();
        
        base.OnDragDropRelease(surface);
    }

    /// <summary>
    /// SHOW INGREDIENTS
    /// </summary>
    private void ShowIngredients() {
        // Setting this drives the preview in the Next production slot.
        ActualChosenRecipe = Data;

        for (int i = 0; i < ingredientElements.Count; i++) {
            if(i < Data.Ingredients.Count) {
                ingredientElements[i].Show();
                ingredientElements[i].ChangeIcon(Data.Ingredients[i].ID);
                ProductionManager.Item item = ProductionManager.Items.Find(obj => obj.ID == Data.Ingredients[i].ID);
                ingredientElements[i].ChangeBackground(item != null && item.Amount > 0);
            } else {
                ingredientElements[i].Hide();
            }
        }
    }
    /// <summary>
    /// HIDE INGREDIENTS
    /// </summary>
    private void HideIngredients() {
        ActualChosenRecipe = null;

        ingredientElements.ForEach(obj => obj.Hide());
    }

    /// <summary>
    /// HIGHLIGHT BUILDING FOR RECIPE DROP
    /// </summary>
    private void HighlightBuilding() {
        if (GameManager.SelectedBuilding is BuildingField) {
            ((BuildingField)GameManager.SelectedBuilding).HighlightFieldForProduction();
        } else if (GameManager.SelectedBuilding is BuildingStable) {
            ((BuildingStable)GameManager.SelectedBuilding).HighlightAnimalForProduction();
        } else if (GameManager.SelectedBuilding is BuildingProduction) {
            ((BuildingProduction)GameManager.SelectedBuilding).HighlightBuildingForProduction();
        }
    }
    /// <summary>
    /// DEHIGHLIGHT BUILDING FOR RECIPE DROP
    /// </summary>
    private void ResetHighlightAtBuilding() {

        if (GameManager.SelectedBuilding is BuildingField) {
            ((BuildingField)GameManager.SelectedBuilding).ResetHighlightForProduction();
        } else if (GameManager.SelectedBuilding is BuildingStable) {
            ((BuildingStable)GameManager.SelectedBuilding).ResetHighlightForProduction();
        } else if (GameManager.SelectedBuilding is BuildingProduction) {
            ((BuildingProduction)GameManager.SelectedBuilding).ResetHighlightForProduction();
        }
    }



    [System.Serializable]
    class IngredientElement {
        [SerializeField]
        private UISprite background;
        [SerializeField]
        private UISprite icon;

        /// <summary>
        /// CHANGE ICON TO ITEM OF THIS INGREDIENT
        /// </summary>
        /// <param name="itemID"></param>
        public void ChangeIcon(int itemID) {
            icon.spriteName = "Icon_" + itemID;
        }
        /// <summary>
        /// CHANGE ICON FOR ITEM ENABLED/DISABLED
        /// </summary>
        public void ChangeBackground(bool hasItem) {
            // Sprite names are built from the background object's name plus "_Enabled" or
            // "_Disabled".
            background.spriteName = background.name + (hasItem ? "_Enabled" : "_Disabled");
        }
        /// <summary>
        /// ACTIVATE ICON
        /// </summary>
        public void Show() {
            background.gameObject.SetActive(true);
        }
        /// <summary>
        /// DEACTIVATE ICON
        /// </summary>
        public void Hide() {
            background.gameObject.SetActive(false);
        }
    }
}
