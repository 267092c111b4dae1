using UnityEngine;

public class GUIWildlifeQuestInfo : GUIBase {
    //--- Editor properties ---------------

    [SerializeField]
    private UILabel labelHead;
    [SerializeField]
    private UILabel labelDesc;
    [SerializeField]
    private UISprite spriteAnimal;

    //--- Methods ---------------

    #region Open n close

    public override void Open()
    {
        base.Open();

        // The keys use the lowercased quest type. For example, Cat gives
        // "wildlifeQuestInfo_head_cat".
        labelHead.text = TranslationManager.GetTranslation("wildlifeQuestInfo_head_" 
            + WildlifeQuestManager.ActualWildlifeQuest.Type.ToString().ToLower());
        labelDesc.text = TranslationManager.GetTranslation("wildlifeQuestInfo_desc_"
            + WildlifeQuestManager.ActualWildlifeQuest.Type.ToString().ToLower());
        // Only Cat shows "katze". Every other type shows "hund".
        spriteAnimal.spriteName = WildlifeQuestManager.ActualWildlifeQuest.Type == WildlifeQuestManager.WildlifeQuestType.Cat ?
            "katze" : "hund";
    }

    #endregion
}
