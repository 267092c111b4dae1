/*
 * Drives one slot of the ring menu's production column. A slot can show a running production or
 * tree decoration with its progress, time and buttons, a free slot, a "next" slot, an upgrade
 * plus, or nothing. The data overloads of Initialize store the production or tree and then call
 * the state overload, which turns off every child widget and turns on only those the state needs.
 * Each frame, Update refreshes the timer of Product and Decoration slots through UpdateInfo. A
 * Next slot instead previews the recipe that GUIRingMenuRecipe marks as chosen. SetActive stores
 * the input flag and replays the last Initialize, so the buttons pick up the new flag.
 */
using System;
using UnityEngine;
using UnityPlus.AccessoryClasses;

/// <summary>
/// GAMEOBJECT FOR RINGMENU PRODUCTIONS WITH VARIOUS STATES
/// </summary>
public class GUIRingMenuProduction : MonoBehaviour {
    /// <summary>
    /// DIFFERENT STATES
    /// </summary>
    public enum GUIRingMenuProductionState {
        /// <summary>
        /// Product and Decoration carry data (dataProduction or dataTree). Empty and Next are free
        /// slots, and only Next previews the chosen recipe in Update. Upgrade shows the plus
        /// sprite, and None hides the slot.
        /// </summary>
        Product, Decoration, Empty, Next, Upgrade, None
    }

    /// <summary>
    /// ITEM
    /// </summary>
    [SerializeField]
    private UISprite icon;
    /// <summary>
    /// - TIME DISPLAY WIDGET
    /// - WITH TIME LABEL
    /// </summary>
    [SerializeField]
    private UIWidget timeDisplay;
    [SerializeField]
    private UILabel timeText;
    /// <summary>
    /// PROGRESS BAR
    /// </summary>
    [SerializeField]
    private UIProgressBar progressBar;
    /// <summary>
    /// Button over the progress bar. UpdateInfo turns it on only when the remaining time is not
    /// above zero, so it can be pressed only once the work is done.
    /// </summary>
    [SerializeField]
    private UIButton buttonProgressBar;
    /// <summary>
    /// SELL BUTTON
    /// </summary>
    [SerializeField]
    private UIButton buttonInstantFinish;
    /// <summary>
    /// Shown by UpdateInfo when no time is left. Awake hides it before any state is set.
    /// </summary>
    [SerializeField]
    private ParticleSystem particleFinish;
    /// <summary>
    /// UPGRADE BUTTON
    /// </summary>
    [SerializeField]
    private UISprite spritePlus;

    /// <summary>
    /// NEXT PRODUCTION CONTAINER WITH ICON, ITEM AMOUNT, TIME
    /// </summary>
    [SerializeField]
    private GameObject containerNextProduction;
    /// <summary>
    /// Preview labels of a Next slot, filled each frame by CheckForChosenRecipe from the chosen
    /// recipe's duration, harvest exp, amount and item icon.
    /// </summary>
    [SerializeField]
    private UILabel labelNextProductionTime;
    [SerializeField]
    private UILabel labelNextProductionExp;
    [SerializeField]
    private UILabel labelNextProductionItem;
    [SerializeField]
    private UISprite spriteNextProductionItem;

    /// <summary>
    /// CANCEL BUTTON
    /// </summary>
    [SerializeField]
    private UIButton buttonAbortProduction;
    /// <summary>
    /// Shown only in Empty and Next slots, and only while the selected building is a stable.
    /// </summary>
    [SerializeField]
    private UIButton buttonSellAnimal;

    /// <summary>
    /// Dimmed icon of the selected building or of its animal, set by SetGraphicForEmptySlot for
    /// free slots.
    /// </summary>
    [SerializeField]
    private UISprite spriteEmptySlotGraphic;

    /// <summary>
    /// PRODUCTION DATA
    /// </summary>
    private ProductionManager.Production dataProduction;
    /// <summary>
    /// Tree decoration shown in this slot. SetActive checks it before dataProduction, so a slot
    /// holding a tree is rebuilt as a decoration.
    /// </summary>
    private DecorationManager.TreeDecoration dataTree;

    /// <summary>
    /// TO ALLOW OR FORBID USER INPUT
    /// </summary>
    private bool isEnabled = true;

    /// <summary>
    /// DIFFERENT STATES PROGRESSBAR TIME CAN HAVE -> IF FINISHED
    /// </summary>
    private GUIRingMenuProductionState state;


    /// <summary>
    /// Keeps the finish particles off until a Product or Decoration state turns them on.
    /// </summary>
    private void Awake() {
        particleFinish.gameObject.SetActive(false);
    }

    /// <summary>
    /// SHOW ELEMENT IN RINGMENU IN THE GIVEN STATE
    /// </summary>
    /// <param name="state">STATE OF THE ELEMENT</param>
    public void Initialize(GUIRingMenuProductionState state) {
        // The stored state decides what Update polls and which manager the click handlers call.
        this.state = state;
        // The slot is activated first, so every case starts visible. None, and Upgrade with input
        // off, deactivate it again below.
        gameObject.SetActive(true);

        //DEACTIVATE ALL CONTAINERS
        progressBar.gameObject.SetActive(false);
        timeDisplay.gameObject.SetActive(false);
        spritePlus.gameObject.SetActive(false);
        icon.gameObject.SetActive(false);
        particleFinish.gameObject.SetActive(false);
        containerNextProduction.SetActive(false);
        buttonAbortProduction.gameObject.SetActive(false);
        buttonSellAnimal.gameObject.SetActive(false);
        spriteEmptySlotGraphic.gameObject.SetActive(false);

        // Undoes the 1.4 scale that CheckForChosenRecipe gives a Next slot while it previews a
        // recipe.
        transform.localScale = Vector3.one;

        //FITS STATE TO LOAD CHILDREN
        switch (state) {
            //PRODUCTIONS
            case GUIRingMenuProductionState.Product:
            case GUIRingMenuProductionState.Decoration:
                // && binds tighter than ||, so this is (production present with ID >= 0) or (tree
                // present). A production with ID -1 counts as no data: the time display and
                // instant-finish button stay hidden and all three buttons stay disabled.
                bool hasProduction = dataProduction != null && dataProduction.ID >= 0 || dataTree != null;
                progressBar.gameObject.SetActive(true);
                timeDisplay.gameObject.SetActive(hasProduction);
                icon.gameObject.SetActive(true);
                particleFinish.gameObject.SetActive(true);
                // Only visibility is decided here. UpdateInfo later enables the button only while
                // more than 10 seconds remain.
                buttonInstantFinish.gameObject.SetActive(hasProduction);

                buttonProgressBar.isEnabled = isEnabled && hasProduction;
                buttonInstantFinish.isEnabled = isEnabled && hasProduction;
                buttonAbortProduction.isEnabled = isEnabled && hasProduction;
                break;

            //EMPTY SLOT
            case GUIRingMenuProductionState.Empty:
                // Clearing the data makes a later SetActive replay this Empty state instead of an
                // old production.
                dataProduction = null;
                dataTree = null;

                buttonSellAnimal.gameObject.SetActive(GameManager.SelectedBuilding is BuildingStable);
                SetGraphicForEmptySlot();
                break;
            // Set up the same way as Empty; the difference is that Update calls
            // CheckForChosenRecipe for Next slots.
            case GUIRingMenuProductionState.Next:
                dataProduction = null;
                dataTree = null;

                buttonSellAnimal.gameObject.SetActive(GameManager.SelectedBuilding is BuildingStable);
                SetGraphicForEmptySlot();

                break;

            //ERWEITERUNGEN
            case GUIRingMenuProductionState.Upgrade:
                dataProduction = null;
                dataTree = null;

                // With input disabled, an Upgrade slot hides itself entirely instead of showing an
                // unusable plus.
                if (isEnabled) {
                    spritePlus.gameObject.SetActive(true);
                } else {
                    gameObject.SetActive(false);
                }
                break;

            //SCHALTFLÄCHE AUßEN VOR
            case GUIRingMenuProductionState.None:
                dataProduction = null;
                dataTree = null;
                gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// SHOW ELEMENT IN RINGMENU [PRODUCTION]
    /// </summary>
    /// <param name="production"></param>
    public void Initialize(ProductionManager.Production production) {
        // Set before the state switch runs, so the switch sees the new production when it computes
        // hasProduction; a tree left from earlier use of this slot is cleared.
        dataProduction = production;
        dataTree = null;

        Initialize(GUIRingMenuProductionState.Product);
        // The icon is named after Initialize(state) has turned it on, and the name is built from
        // the item ID.
        icon.spriteName = "Icon_" + production.ItemID;

        // Called right away so the bar and time are correct before the first Update.
        UpdateInfo();
    }
    /// <summary>
    /// SHOW ELEMENT IN RINGMENU [TREE]
    /// </summary>
    /// <param name="tree"></param>
    public void Initialize(DecorationManager.TreeDecoration tree) {
        // dataProduction is not cleared here. The switch and UpdateInfo still treat the slot as
        // filled through dataTree.
        dataTree = tree;

        Initialize(GUIRingMenuProductionState.Decoration);
        icon.spriteName = "Icon_" + tree.ItemID;

        UpdateInfo();
    }


    /// <summary>
    /// SEND REQUEST TOO COLLECT PRODUCTION - IF ITS DONE
    /// </summary>
    public void OnClickCollect() {
        // Decoration slots go to DecorationManager with the tree. Every other state sends the
        // stored production to ProductionManager.
        if(state == GUIRingMenuProductionState.Decoration) {
            DecorationManager.CollectDecorationItemRequest(dataTree);
            return;
        }

        ProductionManager.CollectItemRequest(dataProduction, null);
    }
    /// <summary>
    /// SEND REQUEST TO FINISH PRODUCTION INSTANT
    /// </summary>
    public void OnClickFinishInstant() {
        if(state == GUIRingMenuProductionState.Decoration) {
            DecorationManager.GetInstantFinishProductionCostRequest(dataTree);
            return;
        }
        
        ProductionManager.GetInstantFinishProductionCostRequest(dataProduction);
    }
    /// <summary>
    /// SEND REQUEST TO CANCEL PRODUCTION
    /// </summary>
    public void OnClickAbort() {
        ((GUICancelProduction)GameManager.GetGUIElement(typeof(GUICancelProduction))).Initialize(dataProduction);
    }
    /// <summary>
    /// SEND REQUEST TO SELL ANIMAL
    /// </summary>
    public void OnClickSellAnimal() {
        ProductionManager.InitializeSellAnimalMenuRequest();
    }

    public void OnClickUpgrade() {
        UpgradeManager.InitializeMenu();
    }




    /// <summary>
    /// Initialize(state) and UpdateInfo read isEnabled when they enable buttons, so the matching
    /// Initialize is replayed after the flag changes. The tree is checked first, then the
    /// production, then the bare state.
    /// </summary>
    public void SetActive(bool active) {
        isEnabled = active;

        if (dataTree != null) {
            Initialize(dataTree);
        } else if (dataProduction != null) {
            Initialize(dataProduction);
        } else {
            // With no data, replaying Upgrade either shows the plus or hides the slot, depending
            // on the new flag.
            Initialize(state);
        }
    }



    /// <summary>
    /// SEARCH PRODUCTION STATE
    /// </summary>
    void Update() {
        //PRODUCTION
        if (state == GUIRingMenuProductionState.Product || state == GUIRingMenuProductionState.Decoration) {
            // Called each frame so the countdown, the progress bar and the finish particles follow
            // the manager's data.
            UpdateInfo();
        }else if(state == GUIRingMenuProductionState.Next) {
            CheckForChosenRecipe();
        }
    }


    /// <summary>
    /// UPDATE PRODUCTION STATE
    /// </summary>
    private void UpdateInfo() {

        // Same filled-slot test as hasProduction in Initialize(state).
        if (dataTree != null || (dataProduction != null && dataProduction.ID >= 0)) {

            bool decoration = state == GUIRingMenuProductionState.Decoration;

            // Duration is the time that is shown and tested, so a slot with Duration 0 counts as
            // finished.
            float time = decoration ? dataTree.Duration : dataProduction.Duration;
            bool showBar = time > 0;
            // The bar and time show while Duration is above 0. Instant finish and abort need more
            // than 10, so with Duration 8 the time shows but both buttons are off.
            bool showInstant = time > 10;

            // Each widget is written only when its value would change, since this runs every
            // frame.
            if (timeDisplay.gameObject.activeSelf != showBar)
                timeDisplay.gameObject.SetActive(showBar);
            if (buttonInstantFinish.isEnabled != showInstant)
                buttonInstantFinish.isEnabled = showInstant;
            if (showBar)
                timeText.text = TimeAddon.ConvertSecondsToTimeString((int)time);
            if (particleFinish.gameObject.activeSelf == showBar)
               particleFinish.gameObject.SetActive(!showBar);

            // The value is 1 - Duration / (Duration + Started). With Duration 30 and Started 90
            // this gives 1 - 30/120 = 0.75, and it reaches 1 when Duration is 0.
            progressBar.value = 1 - time / (time + (decoration ? dataTree.Started : (float)dataProduction.Started));
            if (buttonProgressBar.isEnabled == showBar)
                buttonProgressBar.isEnabled = !showBar;
            // Abort exists only for productions, never for decorations, and only while more than
            // 10 seconds remain.
            buttonAbortProduction.gameObject.SetActive(state == GUIRingMenuProductionState.Product && showInstant);

            // Runs after the updates above, so disabled input overrides them on every frame.
            if (!isEnabled) {
                buttonInstantFinish.isEnabled = false;
                buttonProgressBar.isEnabled = false;
                buttonAbortProduction.isEnabled = false;
            }

        } else {
            // For a slot with no data, the time display and instant finish are hidden, every
            // button is disabled and the bar is emptied.
            timeDisplay.gameObject.SetActive(false);
            buttonInstantFinish.gameObject.SetActive(false);
            buttonProgressBar.isEnabled = false;
            buttonInstantFinish.isEnabled = false;
            buttonAbortProduction.isEnabled = false;
            progressBar.value = 0;
        }
    }

    /// <summary>
    /// SHOWS INFORMATION FOR RECIPE THAT IS CHOSEN ON RECIPEBUTTON
    /// </summary>
    private void CheckForChosenRecipe() {
        // GUIRingMenuRecipe sets ActualChosenRecipe while a recipe is pressed or dragged and
        // clears it on release.
        if(GUIRingMenuRecipe.ActualChosenRecipe != null) {
            if(spriteEmptySlotGraphic.gameObject.activeInHierarchy) {
                // Dims the free-slot graphic to 20/255 behind the preview. The else branch
                // restores the 100/255 that SetGraphicForEmptySlot uses.
                spriteEmptySlotGraphic.alpha = 20 / 255f;
            }

            // Container and 1.4 enlargement are applied once, on the first frame a recipe is
            // chosen. The labels below refresh every frame.
            if(!containerNextProduction.activeSelf) {
                containerNextProduction.SetActive(true);
                transform.localScale = Vector3.one * 1.4f;
            }

            labelNextProductionTime.text = TimeAddon.ConvertSecondsToTimeString(GUIRingMenuRecipe.ActualChosenRecipe.Duration);
            labelNextProductionExp.text = GUIRingMenuRecipe.ActualChosenRecipe.Item.HarvestExp.ToString();
            labelNextProductionItem.text = GUIRingMenuRecipe.ActualChosenRecipe.Item.Amount.ToString();
            spriteNextProductionItem.spriteName = "Icon_" + GUIRingMenuRecipe.ActualChosenRecipe.Item.ID;
        } else if (containerNextProduction.activeSelf) {
            if (spriteEmptySlotGraphic.gameObject.activeInHierarchy) {
                spriteEmptySlotGraphic.alpha = 100 / 255f;
            }

            // Once the chosen recipe is cleared, the slot goes back to normal size and the preview
            // container is hidden.
            transform.localScale = Vector3.one;
            containerNextProduction.SetActive(false);
        }
    }

    /// <summary>
    /// IF EMPTY SLOT -> SET GRAPHIC FOR ACTUAL SELECTED BUILDING
    /// </summary>
    private void SetGraphicForEmptySlot() {
        // With no selected building, nothing is shown; the graphic stays hidden from
        // Initialize(state).
        if(GameManager.SelectedBuilding != null) {
            if(GameManager.SelectedBuilding is BuildingStable) {
                // A stable shows the icon of the animal whose BuildingID matches the selected
                // building. If no animal matches, the graphic stays hidden.
                ProductionManager.Animal animal = ProductionManager.Animals.Find(obj => obj.BuildingID == GameManager.SelectedBuilding.Data.ID.Value);
                if(animal != null) {
                    spriteEmptySlotGraphic.gameObject.SetActive(true);
                    spriteEmptySlotGraphic.alpha = 100 / 255f;
                    spriteEmptySlotGraphic.spriteName = "Icon_a_" + animal.ID;
                }
            } else {
                spriteEmptySlotGraphic.gameObject.SetActive(true);
                spriteEmptySlotGraphic.alpha = 100 / 255f;
                // Any other building shows an icon named by its Data.Type.
                spriteEmptySlotGraphic.spriteName = "Icon_b_" + GameManager.SelectedBuilding.Data.Type;
            }
        }
    }
}
