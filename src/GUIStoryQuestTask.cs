/*
 * Draws one task line of a story quest: an icon, a jump target and a coloured description with a
 * progress count. The task type decides where the name comes from, the sprite prefix, the
 * description template and the jump target.
 */
using System;
using UnityEngine;

public class GUIStoryQuestTask : MonoBehaviour
{
    [SerializeField]
    private UISprite spriteIcon;

    [SerializeField]
    private UILabel labelDescription;

    [SerializeField]
    private GUIJumpToBuilding jumpToBuildingScript;


    public void Initialize(StoryQuestManager.StoryQuestElement storyQuestElement)
    {
        string descriptionText = String.Empty;
        // A task counts as finished once AmountHave reaches AmountNeeded. The shown count is
        // capped, so having 12 of 10 shows " (10 / 10)".
        bool finished = storyQuestElement.AmountHave >= storyQuestElement.AmountNeeded;

        //amount
        string amount = " (" + (finished ? storyQuestElement.AmountNeeded : storyQuestElement.AmountHave) + " / " + storyQuestElement.AmountNeeded + ")";

        //tasktype
        string translatedName = String.Empty;
        string taskType = String.Empty;
        // Any other type leaves the name and template empty, so only the count is shown; the icon
        // and jump target keep whatever they had before.
        switch (storyQuestElement.Type)
        {
            // Uses the first shop entry that is not in the animal tab and has a matching
            // BuildingID.
            case StoryQuestManager.StoryQuestElementType.Structure:
                //name
                translatedName = TranslationManager.GetTranslation(ShopManager.ShopEntries.Find((obj) => { return obj.Category != ShopManager.ShopTab.Animals && obj.BuildingID == storyQuestElement.ID; }).Name);

                //task type
                taskType = TranslationManager.GetTranslation("storyQuest_questInfo_structure");

                //sprite
                spriteIcon.spriteName = "Icon_b_" + storyQuestElement.ID;

                //jump to building
                jumpToBuildingScript.Initialize(GUIJumpToBuilding.JumpType.ShopBuilding, storyQuestElement.ID);
                break;
            // Animals jump to shop category 3 rather than to the specific entry.
            case StoryQuestManager.StoryQuestElementType.Animal:
                //name
                translatedName = TranslationManager.GetTranslation(ShopManager.ShopEntries.Find((obj) => { return obj.Category == ShopManager.ShopTab.Animals && obj.BuildingID == storyQuestElement.ID; }).Name);

                //task type
                taskType = TranslationManager.GetTranslation("storyQuest_questInfo_animal");

                //sprite
                spriteIcon.spriteName = "Icon_a_" + storyQuestElement.ID;

                //jump to building
                jumpToBuildingScript.Initialize(GUIJumpToBuilding.JumpType.ShopCategory, 3);
                break;
            case StoryQuestManager.StoryQuestElementType.Item:
                ProductionManager.Item item = ProductionManager.Items.Find((obj) => { return obj.ID == storyQuestElement.ID; });

                translatedName = TranslationManager.GetTranslation(item.Name);

                // Category "product" uses the product template; any other category uses the crop
                // template.
                taskType = TranslationManager.GetTranslation(item.Category == "product" ? "storyQuest_questInfo_product" : "storyQuest_questInfo_crop");

                spriteIcon.spriteName = "Icon_" + storyQuestElement.ID;

                //jump to item
                jumpToBuildingScript.Initialize(GUIJumpToBuilding.JumpType.Item, storyQuestElement.ID);
                break;
            default:
                break;
        }

        //color
        descriptionText += finished ? "[b][67B839]" : "[643232]";
        // The line above opens an NGUI colour tag, green and bold when finished and dark red
        // otherwise. "[-]" closes the colour, and the bold tag is closed only when it was opened.
        descriptionText += taskType.Replace("%%VARIABLE%%", translatedName) + amount + "[-]";
        if (finished)
        {
            descriptionText += "[/b]";
        }

        labelDescription.text = descriptionText;
    }
}
