/*
 * Fills a payment notice with a building icon and a translated text naming the diamond count and
 * building.
 */
using UnityEngine;

public class GUIPaymentInfo : GUIBase
{
	[SerializeField] private UILabel labelDescription;
	[SerializeField] private UISprite spriteIcon;

    public void Initialize(int diamondCount, ShopManager.ShopEntry building)
    {
        Open();
		// The icon name is built from the building's ID with the "Icon_b_" prefix.
		spriteIcon.spriteName = "Icon_b_" + building.BuildingID;
		string description = TranslationManager.GetTranslation("popup_paymentInfo_desc");
		// Two placeholders are replaced in turn: the diamond count, then the translated building
		// name.
		description = description.Replace("%%VARIABLE1%%", diamondCount.ToString());
		labelDescription.text = description.Replace("%%VARIABLE2%%", TranslationManager.GetTranslation(building.Name));
    }
}
