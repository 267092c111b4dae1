/*
 * Explains why a shop entry can't be bought yet, while a click block covers the rest of the game.
 * It replaces the shop info window while open.
 */
using UnityEngine;

public class GUINotEnoughLevel : GUIBase
{
    [SerializeField] private UILabel labelHead;
    [SerializeField] private UILabel labelDescription;

    public void Initialize(ShopManager.ShopEntry data)
    {
		GameManager.GetGUIElement(typeof(GUIShopInfo)).Close();
		Open();
        labelHead.text = TranslationManager.GetTranslation(data.Name);
        // Animals always show the fixed building-level text. For other entries the checks run in
        // order, and the first that applies sets the text.
        if(data.Category == ShopManager.ShopTab.Animals)
		{
			labelDescription.text = TranslationManager.GetTranslation("popup_noBuildingLevel");
		}
		else
		{
	        // A required building the player does not own takes precedence. The required
	        // building's name is looked up from its shop entry, and nothing is written if no entry
	        // matches.
	        if (data.RequiredBuilding > 0 && !BuildingManager.Buildings.Exists(obj => obj.Data.Type == data.RequiredBuilding))
	        {
	            ShopManager.ShopEntry shopEntry = ShopManager.ShopEntries.Find(obj => obj.BuildingID == data.RequiredBuilding);
	            if (shopEntry != null)
	                labelDescription.text = TranslationManager.GetTranslation(shopEntry.Name) + " "
	                                        + TranslationManager.GetTranslation("shop_buildingRequired");
	        }
	        else if (data.NextLevel.Value > 0)
	            labelDescription.text = TranslationManager.GetTranslation("popup_noBuildingLevelBuilding")
	                .Replace("%%VARIABLE%%", data.NextLevel.Value.ToString());
	        else if (data.MaxCount != null && data.MaxCount <= data.CurrentCount)
	            labelDescription.text = TranslationManager.GetTranslation("shop_maximum");
		}
    }
	
	#region hacks
    /// <summary>
    /// Click blocking is switched on before opening and off before closing, so the two stay paired
    /// with the window.
    /// </summary>
    public override void Open()
    {
        GameManager.SetClickBlock(true);
        base.Open();
    }
    public override void Close()
    {
        GameManager.SetClickBlock(false);
        base.Close();
    }
	#endregion
}
