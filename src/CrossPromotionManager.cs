/*
 * Keeps the cross-promotion data handed to Initialize and, on Show, downloads its picture from the
 * game's base URL plus the stored path. The promotion window opens only once that download
 * finishes with no error and a texture; Close clears both the data and the texture.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CrossPromotionManager : MonoBehaviour
{
    public class CrossPromotionData
    {
        public string PicturePath;
        public Color BackgroundColor;     
        public string PromoLink;
    }

    private static CrossPromotionManager instance;

    public static CrossPromotionData ActualCrossPromotionData { get; private set; }
    public static Texture2D BackgroundTexture { get; private set; }
    
    private void Awake()
    {        
        instance = this;
    }

    public static void Initialize(CrossPromotionData crossPromotionData)
    {
        ActualCrossPromotionData = crossPromotionData;
    }
    
    public static void Show()
    {
        // Does nothing until Initialize has supplied data, or once Close has cleared it.
        if (ActualCrossPromotionData != null)
        {
            instance.StartCoroutine(instance.LoadTextureCoroutine(NetworkManager.BaseGameURL + ActualCrossPromotionData.PicturePath));
        }
    }

    public static void Close()
    {
        BackgroundTexture = null;
        ActualCrossPromotionData = null;
    }

    public static void Link()
    {
        Application.OpenURL(ActualCrossPromotionData.PromoLink);
    }
    
    private IEnumerator LoadTextureCoroutine(string picturePath)
    {
        WWW www = new WWW(picturePath);

        // Waits until the download has finished before its error and texture are checked.
        yield return www;

        if (string.IsNullOrEmpty(www.error) && www.texture != null)
        {
            BackgroundTexture = www.texture;
            GameManager.GetGUIElement(typeof(GUICrossPromotion)).Open();
        }
    }
}
