/*
 * Fills one achievement row from an Achievement. Its Name and Level build the sprite names and
 * translation keys, and the row also gets the progress text, the bar, a single reward and the
 * completed marker.
 */
using UnityEngine;

public class GUIProfileAchievementElement : MonoBehaviour {
    #region Inspector

    [SerializeField]
    private UISprite spriteIcon;
    [SerializeField]
    private UISprite spriteBackgroundIcon;
    [SerializeField]
    private UISprite spriteCompleted;
    [SerializeField]
    private UILabel labelHeader;
    [SerializeField]
    private UILabel labelDescription;
    [SerializeField]
    private UISimpleBar progressBar;
    [SerializeField]
    private GUIItemCount displayReward;

    #endregion

    public void Initialize(AchievementManager.Achievement achievement) {
        this.spriteIcon.spriteName = "Achievement_" + achievement.Name;
        this.spriteBackgroundIcon.spriteName = "Achievement_Background" + achievement.Level;
        this.labelHeader.text = TranslationManager.GetTranslation("Achievement_head_" + achievement.Name) + " " + TranslationManager.GetTranslation("Achievement_suffix_" + achievement.Level);
        // The count shown is capped at the goal, so 12 of 10 reads "10/10". The bar below still
        // gets the uncapped current amount.
        this.labelDescription.text = (achievement.CurrentAmount > achievement.GoalAmount ? achievement.GoalAmount : achievement.CurrentAmount) + "/" + achievement.GoalAmount + " " + TranslationManager.GetTranslation("Achievement_desc_" + achievement.Name);
        this.progressBar.MaxValue = achievement.GoalAmount;
        this.progressBar.CurrentValue = achievement.CurrentAmount;

        // Only one reward is shown: money first, then diamonds, and otherwise EXP, even if the EXP
        // reward is zero.
        if (achievement.MoneyReward > 0)
            this.displayReward.Initialize("upcoin", achievement.MoneyReward);
        else if (achievement.DiamondReward > 0)
            this.displayReward.Initialize("Diamant", achievement.DiamondReward);
        else
            this.displayReward.Initialize("Level", achievement.EXPReward);

        // The row counts as completed once the current amount reaches the goal.
        this.spriteCompleted.gameObject.SetActive(achievement.CurrentAmount >= achievement.GoalAmount);
    }
}
