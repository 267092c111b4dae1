/*
 * Shows one message row in the list with sender, subject, time, background colour and unread
 * marker. It reports clicks and selection changes back to the message window.
 */
using UnityEngine;

public class GUIMessageMenuElement : MonoBehaviour
{
    public UIToggle ToggleSelect;
    public UILabel LabelPlayer;
    public UILabel LabelSubject;
    public UILabel LabelTimestamp;
    public UISprite SpriteBackground;
    public UISprite SpriteUnreadMessage;

    public Color NormalColor;
    public Color OddColor;
	
    private MessageManager.Message data;

    public bool IsSelected
    {
        get { return ToggleSelect.value; }
    }
	
    public MessageManager.Message Data
    {
        get { return data; }
    }

    public void Initialize(MessageManager.Message message, bool isOdd)
    {
        data = message;

        LabelPlayer.text = message.PlayerName;
		// Messages with PlayerID 0 store a translation key as their subject, which is translated
		// here. Other subjects are shown as written.
		LabelSubject.text = message.PlayerID != 0 ? message.Subject : TranslationManager.GetTranslation(message.Subject);
        UpdateUnreadMessage();

        // German system language uses a fixed day.month.year format. Other languages use
        // DateTime's default ToString.
        LabelTimestamp.text = (Application.systemLanguage == SystemLanguage.German) ?
            TimeAddon.ConvertUnixToDateString(message.Timestamp, "dd.MM.yyyy HH:mm:ss") :
            TimeAddon.ConvertUnixToDateTime(message.Timestamp).ToString();
        SpriteBackground.color = isOdd ? OddColor : NormalColor;
    }

    public void OnClick()
    {
        MessageManager.ShowMessageRequest(data.ID);
    }

    public void UpdateUnreadMessage()
    {
        // The unread marker is only shown for inbox messages still flagged as new.
        SpriteUnreadMessage.gameObject.SetActive(Data.IsInbox && Data.IsNew);
    }

    /// <summary>
    /// Lets the message window re-evaluate whether the delete button should be enabled.
    /// </summary>
    public void OnClickSelect()
    {
        ((GUIMessageMenu) GameManager.GetGUIElement(typeof (GUIMessageMenu))).OnClickSelectItem();
    }
}
