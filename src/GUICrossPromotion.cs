using UnityEngine;

/// <summary>
/// GUI class for the cross promotion.
/// </summary>
public class GUICrossPromotion : GUIBase
{
    /// <summary>
    /// The colorable image of the ad banner.
    /// </summary>
    [SerializeField]
    private UISprite spriteColorableBackground;

    /// <summary>
    /// The texture image of the ad banner.
    /// </summary>
    [SerializeField]
    private UITexture textureBackground;

    public override void Open()
    {
        // only open if the ad texture & data are available - & set the gui values
        if (CrossPromotionManager.BackgroundTexture == null || CrossPromotionManager.ActualCrossPromotionData == null)
        {
            // Without both texture and data the banner never opens, so Close is only reached after
            // a successful Open.
            return;
        }

        base.Open();

        spriteColorableBackground.color = CrossPromotionManager.ActualCrossPromotionData.BackgroundColor;
        // The texture is matched to the sprite height so the image fills the colored banner.
        textureBackground.height = spriteColorableBackground.height;
        textureBackground.mainTexture = CrossPromotionManager.BackgroundTexture;
    }

    public override void Close()
    {
        base.Close();

        // unload ad textures
        CrossPromotionManager.Close();
        // The texture reference is released after the manager unloads it, so the widget holds no
        // unloaded texture.
        textureBackground.mainTexture = null;
    }

    /// <summary>
    /// Open the link of the ad.
    /// </summary>
    public void OnClickAd()
    {
        // link to website
        CrossPromotionManager.Link();
    }
}
