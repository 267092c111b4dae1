// Stand-ins for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture) and UIAtlas.
// They keep the state the game sets (text, sprite, colour, size, depth); nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    /// <summary>
    /// Fits the widget's box collider, if it has one, to the widget's size.
    /// </summary>
    public void ResizeCollider()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box != null)
        {
            box.size = new Vector3(width, height, box.size.z);
        }
    }
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
    public int fontSize = 16;
    public int maxLineCount;
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIAtlas : MonoBehaviour
{
}
