/*
 * Tutorial popup filled from the arguments: a character sprite and three labels. Continue leaves
 * the closing to TutorialManager.ClosePopup.
 */
using UnityEngine;

public class GUITutorialScreen : GUIBase
{
    [SerializeField]
    private UISprite spriteTutorialCharacter;

    [SerializeField]
    private UILabel labelTutorialHeaderTop;

    [SerializeField]
    private UILabel labelTutorialHeader;

    [SerializeField]
    private UILabel labelTutorialDescription;

    /// <summary>
    /// The fourth argument fills the top header and the second fills the main header.
    /// </summary>
    public void Initialize(string spriteTutorialCharacterName, string textTutorialHeader, string textTutorialDescription, string textTutorialHeaderTop)
    {
        Open();

        spriteTutorialCharacter.spriteName = spriteTutorialCharacterName;
        labelTutorialHeaderTop.text = textTutorialHeaderTop;
        labelTutorialHeader.text = textTutorialHeader;
        labelTutorialDescription.text = textTutorialDescription;
    }

    public void ClickContinue()
    {
        TutorialManager.ClosePopup();
    }
}
