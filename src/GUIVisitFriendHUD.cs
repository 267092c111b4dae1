/*
 * HUD for the player being visited. Initialize opens it and fills level, name and an avatar sprite
 * named "Kunde_" plus the player's avatar value. Update rewrites the remaining pin count from
 * VisitFriendManager every frame.
 */
using UnityEngine;

public class GUIVisitFriendHUD : GUIBase {
    //--- Editor Properties ---------------------------

    [SerializeField]
    private UISprite spriteAvatar;
    [SerializeField]
    private UILabel labelLevel;
    [SerializeField]
    private UILabel labelName;
    [SerializeField]
    private UILabel labelMoleAmount;

    #region Open & Close

    public void Initialize(RelationsManager.RelatedPlayer player)
    {
        Open();

        labelLevel.text = player.Level.ToString();
        labelName.text = player.Name;
        spriteAvatar.spriteName = "Kunde_" + player.Avatar;
    }

    #endregion

    #region Unity events

    void Update ()
    {
        labelMoleAmount.text = VisitFriendManager.PinsRemaining.ToString();
    }
    #endregion
}
