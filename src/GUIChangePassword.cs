using UnityEngine;

/// <summary>
/// GUI class for the user to change his account password.
/// </summary>
public class GUIChangePassword : GUIBase
{
    /// <summary>
    /// Passwords must be longer than this value; the check rejects a length equal to it, so 5
    /// characters fail and 6 pass.
    /// </summary>
    const int charMinimum = 5;

    /// <summary>
    /// The password input field of the GUI.
    /// </summary>
    [SerializeField]
    private UIInput inputPassword;

    [SerializeField]
    private UILabel labelDescription;

    void Awake()
    {
        // The validator runs per typed character, so whitespace and control characters never reach
        // the field.
        inputPassword.onValidate += Validate;
    }

    public override void Open()
    {
        base.Open();
        // The description shows the player name so the user sees which account's password is being
        // changed.
        labelDescription.text = TranslationManager.GetTranslation("popup_changePW_desc").Replace("%%VARIABLE%%", GameManager.Player.Name);
    }

    /// <summary>
    /// Handle the 'Save' button click.
    /// </summary>
    public void OnClickSave()
    {
        // email alias name validation
        if (inputPassword.value == GameManager.Player.Name)
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("popup_changePW_errorName"), TranslationManager.GetTranslation("Okay"));
            return;
        }
        else if (inputPassword.value.Length <= charMinimum)
        {
            // The message inserts charMinimum itself, although the real minimum accepted is one
            // character more.
            PopupManager.NewPopup(TranslationManager.GetTranslation("popup_changePW_charMinimum").Replace("%%VARIABLE%%", charMinimum.ToString()), TranslationManager.GetTranslation("Okay"));
            return;
        }

        // change the user's password
        GameManager.ChangePasswordRequest(inputPassword.value);

        // close the menu
        Close();
    }

    /// <summary>
    /// Letters, digits, symbols and punctuation are kept; returning '\0' makes the UIInput drop the
    /// character.
    /// </summary>
    private char Validate(string text, int pos, char ch)
    {
        if (char.IsLetterOrDigit(ch) || char.IsSymbol(ch) || char.IsPunctuation(ch))
        {
            return ch;
        }
        return '\0'; // Replaces invalid characters with \0 - null character
    }
}
