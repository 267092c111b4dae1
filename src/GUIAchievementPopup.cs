using UnityEngine;

/// <summary>
/// Popup shown when the player completes an achievement.
/// </summary>
public class GUIAchievementPopup : GUIBase
{
    /// <summary>
    /// The sprite displaying the achievement.
    /// </summary>
    [SerializeField]
    private UISprite spriteIcon;

    /// <summary>
    /// The sprite displaying the level of the achievement.
    /// </summary>
    [SerializeField]
    private UISprite spriteBackgroundIcon;

    /// <summary>
    /// The label displaying the name and level of the achievement.
    /// </summary>
    [SerializeField]
    private UILabel labelHeader;

    /// <summary>
    /// Opens the popup for the given achievement, in place of the one shown before.
    /// </summary>
    /// <param name="achievement">The completed achievement.</param>
    public void Initialize(AchievementManager.Achievement achievement)
    {
        this.Open();

        // same icon and title as in the achievement list
        this.spriteIcon.spriteName = "Achievement_" + achievement.Name;
        this.spriteBackgroundIcon.spriteName = "Achievement_Background" + achievement.Level;
        this.labelHeader.text = TranslationManager.GetTranslation("Achievement_head_" + achievement.Name) + " " + TranslationManager.GetTranslation("Achievement_suffix_" + achievement.Level);
    }
}
