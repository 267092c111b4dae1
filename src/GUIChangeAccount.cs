using UnityEngine;

/// <summary>
/// GUI class for the user to switch to another account, by name and password or back to the
/// account of the device.
/// </summary>
public class GUIChangeAccount : GUIBase
{
    /// <summary>
    /// The name input field of the GUI.
    /// </summary>
    [SerializeField]
    private UIInput inputName;

    /// <summary>
    /// The password input field of the GUI.
    /// </summary>
    [SerializeField]
    private UIInput inputPassword;

    /// <summary>
    /// Handle the 'Login' button click. Without a name or a password a popup tells so and the
    /// account stays as it is.
    /// </summary>
    public void OnClickLogin()
    {
        if (string.IsNullOrEmpty(inputName.value) || string.IsNullOrEmpty(inputPassword.value))
        {
            PopupManager.NewPopup(TranslationManager.GetTranslation("popup_changeAccount_empty"), TranslationManager.GetTranslation("Okay"));
            return;
        }

        // logs in with the new account, which closes this menu
        GameManager.ChangeAccount(inputName.value, inputPassword.value);
    }

    /// <summary>
    /// Handle the 'Device account' button click.
    /// </summary>
    public void OnClickDeviceAccount()
    {
        GameManager.ChangeAccount();
    }
}
