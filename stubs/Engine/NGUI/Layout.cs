// Stand-ins for NGUI's layout and scene helpers: UIGrid, UITable, UIScrollView, UICenterOnChild,
// UIRoot, UICamera, NGUITools, UIProgressBar, UIScrollBar, UIPopupList and UIDragDropItem.
// Grids and tables place their children like NGUI (sorted by name); scrolling is not simulated.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    public static bool GetActive(GameObject go)
    {
        return go && go.activeInHierarchy;
    }

    /// <summary>
    /// The children a grid or table lays out, sorted by name (then by their order under the parent).
    /// </summary>
    internal static List<Transform> SortedChildren(Transform parent, bool hideInactive)
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (!hideInactive || GetActive(child.gameObject))
            {
                children.Add(child);
            }
        }
        List<Transform> order = new List<Transform>(children);
        children.Sort((a, b) =>
        {
            int byName = string.CompareOrdinal(a.name, b.name);
            return byName != 0 ? byName : order.IndexOf(a).CompareTo(order.IndexOf(b));
        });
        return children;
    }
}

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;

    /// <summary>
    /// Set to lay the children out again on the next frame.
    /// </summary>
    public bool repositionNow;

    /// <summary>
    /// Puts the children in a row (or column), one cell apart, in name order.
    /// </summary>
    public virtual void Reposition()
    {
        repositionNow = false;
        List<Transform> children = NGUITools.SortedChildren(transform, hideInactive);
        for (int i = 0; i < children.Count; i++)
        {
            float z = children[i].localPosition.z;
            children[i].localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * i, 0f, z)
                : new Vector3(0f, -cellHeight * i, z);
        }
    }

    protected void Start()
    {
        Reposition();
    }

    protected void Update()
    {
        if (repositionNow)
        {
            Reposition();
        }
    }
}

public class UITable : MonoBehaviour
{
    public bool hideInactive = true;

    /// <summary>
    /// Set to lay the children out again on the next frame.
    /// </summary>
    public bool repositionNow;

    /// <summary>
    /// Stacks the children downwards in name order, each taking the height of its widget.
    /// </summary>
    private void Reposition()
    {
        repositionNow = false;
        float y = 0f;
        foreach (Transform child in NGUITools.SortedChildren(transform, hideInactive))
        {
            child.localPosition = new Vector3(0f, -y, child.localPosition.z);
            UIWidget widget = child.GetComponent<UIWidget>();
            y += widget != null ? widget.height : 0f;
        }
    }

    private void Start()
    {
        Reposition();
    }

    private void Update()
    {
        if (repositionNow)
        {
            Reposition();
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    /// <summary>
    /// Scrolls back to the start; the scroll offset is not simulated, so nothing moves.
    /// </summary>
    public void ResetPosition()
    {
    }
}

public class UICenterOnChild : MonoBehaviour
{
    /// <summary>
    /// Scrolls the view so the target is centred; the scroll offset is not simulated, so nothing moves.
    /// </summary>
    public void CenterOn(Transform target)
    {
    }
}

public class UIRoot : MonoBehaviour
{
    /// <summary>
    /// The enabled UI roots of the scene.
    /// </summary>
    public static List<UIRoot> list = new List<UIRoot>();

    /// <summary>
    /// The virtual screen height the UI is laid out for.
    /// </summary>
    public int activeHeight = 720;

    private void OnEnable()
    {
        list.Add(this);
    }

    private void OnDisable()
    {
        list.Remove(this);
    }
}

public class UICamera : MonoBehaviour
{
    /// <summary>
    /// The UI object under the finger or mouse, null when the pointer is over the world (the start
    /// sets it for a tap).
    /// </summary>
    public static GameObject hoveredObject;

    private static UICamera eventHandler;

    /// <summary>
    /// The camera the UI is drawn with: the one carrying the first enabled UICamera.
    /// </summary>
    public static Camera mainCamera
    {
        get { return eventHandler != null ? eventHandler.GetComponent<Camera>() : null; }
    }

    private void OnEnable()
    {
        if (eventHandler == null)
        {
            eventHandler = this;
        }
    }

    private void OnDisable()
    {
        if (eventHandler == this)
        {
            eventHandler = null;
        }
    }
}

public class UIProgressBar : MonoBehaviour
{
    /// <summary>
    /// The bar whose onChange list is running.
    /// </summary>
    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    private float barValue;

    /// <summary>
    /// Between 0 and 1; a change runs onChange.
    /// </summary>
    public float value
    {
        get { return barValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (barValue != v)
            {
                barValue = v;
                UIProgressBar before = current;
                current = this;
                EventDelegate.Execute(onChange);
                current = before;
            }
        }
    }
}

public class UIScrollBar : UIProgressBar
{
}

public class UIPopupList : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    private string entry;

    /// <summary>
    /// The chosen entry; a change runs onChange.
    /// </summary>
    public string value
    {
        get { return entry; }
        set
        {
            if (entry != value)
            {
                entry = value;
                EventDelegate.Execute(onChange);
            }
        }
    }
}

public class UIDragDropItem : MonoBehaviour
{
    private bool dragging;
    private Vector3 startPosition;

    // NGUI's drag messages (sent by UICamera; the start sends them with SendMessage). The drop
    // surface is whatever UICamera.hoveredObject is when the finger lifts.
    protected void OnDragStart()
    {
        if (enabled && !dragging)
        {
            dragging = true;
            startPosition = transform.localPosition;
            OnDragDropStart();
        }
    }

    protected void OnDrag(Vector2 delta)
    {
        if (dragging)
        {
            OnDragDropMove(delta);
        }
    }

    protected void OnDragEnd()
    {
        if (dragging)
        {
            OnDragDropRelease(UICamera.hoveredObject);
        }
    }

    protected virtual void OnDragDropStart()
    {
    }

    protected virtual void OnDragDropMove(Vector3 delta)
    {
        transform.localPosition += delta;
    }

    /// <summary>
    /// The item goes back to where it was picked up.
    /// </summary>
    protected virtual void OnDragDropRelease(GameObject surface)
    {
        dragging = false;
        transform.localPosition = startPosition;
    }
}
