// Stand-in for NGUI's UIInput: a text field. Typing goes through Insert (each character checked by
// onValidate, or else by the validation setting, and cut at characterLimit); taking the focus selects
// the text, which the typing then replaces. Return while selected, or Submit, runs onSubmit. A
// changed value runs onChange and shows on the label.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public enum KeyboardType
    {
        Default,
        NumberPad,
    }

    public enum Validation
    {
        None,
        Integer,
    }

    public delegate char OnValidate(string text, int charIndex, char addedChar);

    /// <summary>
    /// The input whose onChange or onSubmit list is running.
    /// </summary>
    public static UIInput current;

    /// <summary>
    /// The input that has the keyboard focus.
    /// </summary>
    private static UIInput selection;

    public UILabel label;
    public int characterLimit;
    public KeyboardType keyboardType;
    public Validation validation;
    public OnValidate onValidate;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    private string text = string.Empty;
    private bool textSelected;

    public string value
    {
        get { return text; }
        set
        {
            if (text != value)
            {
                text = value;
                if (label != null)
                {
                    label.text = value;
                }
                Run(onChange);
            }
        }
    }

    public bool isSelected
    {
        get { return selection == this; }
        set
        {
            if (value)
            {
                selection = this;
                textSelected = true;
            }
            else if (selection == this)
            {
                selection = null;
            }
        }
    }

    /// <summary>
    /// Types the text over the selected text, or else at the end of the value, as the keyboard does,
    /// character by character.
    /// </summary>
    public void Insert(string typed)
    {
        string result = textSelected ? string.Empty : text;
        textSelected = false;
        foreach (char c in typed)
        {
            if (characterLimit > 0 && result.Length >= characterLimit)
            {
                break;
            }
            char ch = onValidate != null ? onValidate(result, result.Length, c) : Validate(result, c);
            if (ch != 0)
            {
                result += ch;
            }
        }
        value = result;
    }

    public void Submit()
    {
        Run(onSubmit);
    }

    private char Validate(string result, char ch)
    {
        if (validation == Validation.Integer)
        {
            return (ch >= '0' && ch <= '9') || (ch == '-' && result.Length == 0) ? ch : (char)0;
        }
        return ch;
    }

    private void Run(List<EventDelegate> list)
    {
        UIInput before = current;
        current = this;
        EventDelegate.Execute(list);
        current = before;
    }

    /// <summary>
    /// The label is scene data; an input given none shows its text on a label of its own object.
    /// </summary>
    private void Awake()
    {
        if (label == null)
        {
            label = GetComponent<UILabel>();
        }
    }

    private void Update()
    {
        if (isSelected && Input.GetKeyDown(KeyCode.Return))
        {
            Submit();
        }
    }
}
