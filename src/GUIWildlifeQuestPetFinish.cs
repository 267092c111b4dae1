/*
 * End-of-quest popup for the current wildlife quest. Open fills the type-specific texts, one
 * reward and the coin cost to keep the pet. Keeping the pet opens the naming window when coins
 * suffice, and taking the reward sends the abort request.
 */
using UnityEngine;

public class GUIWildlifeQuestPetFinish : GUIBase {
    //--- Editor Properties -----------------

    [SerializeField]
    private UILabel labelHead;
    [SerializeField]
    private UILabel labelDesc;
    [SerializeField]
    private UILabel labelRewardAmount;
    [SerializeField]
    private UISprite spriteReward;
    [SerializeField]
    private UILabel labelKeepCost;

    //--- Methods ---------------------

    #region Open & close

    public override void Open()
    {
        base.Open();

        WildlifeQuestManager.WildlifeQuest quest = WildlifeQuestManager.ActualWildlifeQuest;

        labelHead.text = TranslationManager.GetTranslation("wildlifeQuestPetFinish_head_" + quest.Type.ToString().ToLower());
        labelDesc.text = TranslationManager.GetTranslation("wildlifeQuestPetFinish_desc_" + quest.Type.ToString().ToLower());
        // Money wins when it is positive. Otherwise the experience reward is shown, so only one
        // reward appears.
        if (quest.RewardMoney > 0)
        {
            spriteReward.spriteName = "upcoin";
            labelRewardAmount.text = quest.RewardMoney.ToString();
        }
        else
        {
            spriteReward.spriteName = "Level";
            labelRewardAmount.text = quest.RewardExp.ToString();
        }
        labelKeepCost.text = quest.PetKeepCost.ToString();
    }

    #endregion

    #region Actions

    public void OnClickKeepAnimal()
    {
        // Keeping needs at least PetKeepCost coins. The naming window is opened without a pet,
        // which is its new-pet mode, and this popup closes only in that case.
        if (GameManager.Player.Coins < WildlifeQuestManager.ActualWildlifeQuest.PetKeepCost)
        {
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }
        else
        {
            ((GUIWildlifeQuestPetName)GameManager.GetGUIElement(typeof(GUIWildlifeQuestPetName))).Initialize();
            Close();
        }
    }

    public void OnClickReward()
    {
        // Choosing the reward sends the abort request rather than a finish request, and then the
        // popup closes.
        WildlifeQuestManager.AbortQuestRequest();
        Close();
    }
    #endregion
}
