/*
 * Turns a click on a UI element into navigation. OnClick acts on the jump type and id stored by
 * one of the Initialize overloads: it runs a building's action, centres the camera on a building
 * or extension, opens the shop at an entry or a tab, or opens the friend list. If an item has no
 * free building that produces it, OnClick finds the item's shop entry, keeps it in a field and
 * asks with a Yes/No popup. The Yes answer leads to JumpToShop, which reads that stored entry and
 * then clears it. Initialize must run before OnClick, because only Initialize sets the jump type
 * and id.
 */
using UnityEngine;

public class GUIJumpToBuilding : MonoBehaviour
{
    /// <summary>
    /// Nullable, so building and friend-list jumps can run without an id. Reset sets it back to
    /// null, and after that the Item and Extension cases do nothing.
    /// </summary>
    private int? id;
    private Building building;
    private JumpType jumpType;
    /// <summary>
    /// Shop entry found while an item click is handled. It is held between the popup and
    /// JumpToShop, and set back to null once it is used.
    /// </summary>
    private ShopManager.ShopEntry shopEntry;

    public enum JumpType
    {
        Item,
        Building,
        ShopBuilding,
        ShopCategory,
        FriendList,
        Extension
    }

    public void Initialize(JumpType jumpType, int? id = null)
    {
        this.jumpType = jumpType;
        this.id = id;
    }

    public void Initialize(ProductionManager.Item item)
    {
        Initialize(JumpType.Item, item.ID);
    }

    /// <summary>
    /// Stores the building before delegating, because the overload that takes only a JumpType
    /// leaves the building field untouched.
    /// </summary>
    public void Initialize(Building building)
    {
        this.building = building;
        Initialize(JumpType.Building);
    }

    public void Reset()
    {
        id = null;
    }

    public void OnClick()
    {
        switch (jumpType)
        {
            // Jump to the corresponding building, which produces the specific item.
            case JumpType.Item:
                if (id != null)
                {
                    // Asks ProductionManager for a free building that produces this item. The shop
                    // lookup below runs only when no building is returned.
                    building = ProductionManager.GetFreeBuildingFromItem(id.Value);

                    if (building != null)
                    {
                        GameManager.CloseOpenWindow();

                        building.Action(false);
                    }
                    else
                    {
                        // The nullable id is compared with each recipe's item ID, and Find returns
                        // the first recipe that matches. If no recipe matches, the click does
                        // nothing.
                        ProductionManager.Recipe recipe = ProductionManager.Recipes.Find(R => R.Item.ID == id);

                        if (recipe != null) // Shop building for this item needed
                        {
                            // The recipe's building ID links the item to a shop entry. The entry
                            // is kept in the field so that JumpToShop can use it after the player
                            // answers.
                            shopEntry = ShopManager.ShopEntries.Find(S => S.BuildingID == recipe.BuildingID);

                            if (shopEntry != null)
                            {
                                // Fills %%VARIABLE1%% with the translated item name and
                                // %%VARIABLE2%% with the translated name of the shop entry.
                                string popupText = TranslationManager.GetTranslation("popup_jumpToShop").Replace("%%VARIABLE1%%", TranslationManager.GetTranslation(recipe.Item.Name));
                                popupText = popupText.Replace("%%VARIABLE2%%", TranslationManager.GetTranslation(shopEntry.Name));

                                // The popup is created while the popup number is 1, and the number
                                // is set back to 0 right after. The No button has no target and an
                                // empty method name.
                                PopupManager.ChangePopupNumber(1);
                                PopupManager.NewPopup(popupText, new PopupManager.PopupButton(TranslationManager.GetTranslation("Yes"), this, "JumpToShop"),
                                                                 new PopupManager.PopupButton(TranslationManager.GetTranslation("No"), null, string.Empty));
                                PopupManager.ChangePopupNumber(0);
                            }
                        }
                    }
                }

                break;
            // Jump to the position of the gui jump item (used when clicking on a building object in an open window).
            case JumpType.Building:
                if (building != null)
                {
                    GameManager.CloseOpenWindow();
                    // The camera gets the building's world x and z as a 2D point, so the height is
                    // dropped.
                    CameraController.CenterOnPoint(new Vector2(building.transform.position.x, building.transform.position.z));
                }
                else
                {
                    // If no building is stored, only a warning popup with an Okay button appears,
                    // and the open window stays open.
                    PopupManager.NewPopup(TranslationManager.GetTranslation("popup_jumpToObstacleWarning"), TranslationManager.GetTranslation("Okay"));
                }
                break;
            // Jump to the extension.
            case JumpType.Extension:
                if (id != null)
                {
                    // The open window closes whenever an id is present, even if no extension has
                    // that ID and the camera does not move.
                    GameManager.CloseOpenWindow();

                    Extension extension = ExtensionManager.Extensions.Find(E => E.Data.ID == id);

                    if (extension != null)
                        CameraController.CenterOnPoint(new Vector2(extension.transform.position.x, extension.transform.position.z));
                }
                break;
            // Jump to the building in the shop.
            case JumpType.ShopBuilding:
                shopEntry = ShopManager.ShopEntries.Find(S => S.BuildingID == id);

                if (shopEntry != null)
                {
                    ShopManager.Initialize(shopEntry);

                    // Cleared after use, in the same way as at the end of JumpToShop.
                    shopEntry = null;
                }

                break;
            // Jump to the building tab in the shop.
            case JumpType.ShopCategory:
                // The id is cast straight to a ShopManager.ShopTab, so this jump type needs an id
                // to be set.
                ShopManager.Initialize((ShopManager.ShopTab)id.Value);
                break;
            // Jump to the friend list.
            case JumpType.FriendList:
                RelationsManager.Initialize();
                break;
        }
    }

    /// <summary>
    /// Reached from the Yes button of the item popup. That button holds this component and the
    /// string JumpToShop.
    /// </summary>
    private void JumpToShop()
    {
        GameManager.CloseOpenWindow();

        // A purchasable entry opens the shop at that entry. Otherwise the code finds the obstacle
        // type whose NewID equals the entry's building ID, and then looks for a placed building
        // whose Data.Type is that obstacle type's ID.
        if (shopEntry.PurchaseableInShop)
            ShopManager.Initialize(shopEntry);
        else
        {
            int ruinID = ObstacleManager.ObstacleTypes.Find(O => O.NewID == shopEntry.BuildingID).ID;
            building = BuildingManager.Buildings.Find(B => B.Data.Type == ruinID);

            if (building != null)
                CameraController.CenterOnPoint(new Vector2(building.transform.position.x, building.transform.position.z));
        }

        // Cleared in both branches, so the next item click does not start with an old entry.
        shopEntry = null;
    }
}
