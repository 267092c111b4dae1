// Stand-ins for NGUI's buttons and toggles: UIButtonColor, UIButton, UIImageButton, UIButtonRotation,
// UIToggle and UIKeyBinding. A button runs its onClick list when clicked and enabled (UICamera sends
// OnClick; the start sends it with SendMessage("OnClick")); a toggle runs onChange when its value changes, and
// one of a radio group turned on turns the others of its group off.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    /// <summary>
    /// A disabled button ignores presses and clicks.
    /// </summary>
    public bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    /// <summary>
    /// NGUI's press message; the pressed colour is not drawn, so there is nothing to change here.
    /// </summary>
    protected virtual void OnPress(bool isPressed)
    {
    }
}

public class UIButton : UIButtonColor
{
    /// <summary>
    /// The button whose onClick list is running.
    /// </summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    protected virtual void OnClick()
    {
        if (current == null && isEnabled)
        {
            current = this;
            EventDelegate.Execute(onClick);
            current = null;
        }
    }
}

public class UIImageButton : MonoBehaviour
{
    public bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }
}

public class UIButtonRotation : MonoBehaviour
{
}

public class UIToggle : MonoBehaviour
{
    /// <summary>
    /// The toggle whose onChange list is running.
    /// </summary>
    public static UIToggle current;

    /// <summary>
    /// A radio group (0: none): turning one toggle of the group on turns the other active ones off.
    /// </summary>
    public int group;
    public bool startsActive;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    private bool isActive;

    public bool value
    {
        get { return isActive; }
        set
        {
            // A toggle of a group goes off only when another of the group goes on.
            if (group == 0 || value)
            {
                Set(value);
            }
        }
    }

    private void Set(bool state)
    {
        if (isActive != state)
        {
            if (group != 0 && state)
            {
                foreach (GameObject go in Engine.Objects)
                {
                    foreach (UIToggle other in go.GetComponents<UIToggle>())
                    {
                        if (other != this && other.group == group && go.activeInHierarchy)
                        {
                            other.Set(false);
                        }
                    }
                }
            }
            isActive = state;
            UIToggle before = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = before;
        }
    }

    /// <summary>
    /// A click flips the toggle.
    /// </summary>
    private void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }
}

public class UIKeyBinding : MonoBehaviour
{
    public enum Action
    {
        PressAndClick,
    }

    public enum Modifier
    {
        None,
    }

    public KeyCode keyCode;
    public Modifier modifier;
    public Action action;
}
