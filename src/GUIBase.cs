using UnityEngine;

/// <summary>
/// Base class of every GUI window. A window is a scene object that is switched on to show it and
/// off to hide it; GameManager finds the windows by type in its GUIElements list.
/// </summary>
public class GUIBase : MonoBehaviour
{
    /// <summary>
    /// Shows the window.
    /// </summary>
    public virtual void Open()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the window.
    /// </summary>
    public virtual void Close()
    {
        gameObject.SetActive(false);
    }
}
