/*
 * Opens a popup and sets its label to the given text.
 */
using UnityEngine;

public class GUITutorialInfo : GUIBase
{
    [SerializeField]
    private UILabel labelInfo;

    public void Initialize(string infoText)
    {
        Open();
        labelInfo.text = infoText;
    }
}
