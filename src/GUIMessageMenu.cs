/*
 * Drives the message window with its write, inbox and outbox views. The click handlers only call
 * MessageManager, while the Show methods switch the visible panels and rebuild the list from the
 * messages passed in. List entries are instantiated from a prefab into a grid and destroyed on
 * each rebuild. The delete button stays disabled until an entry's toggle is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIMessageMenu : GUIBase
{
    public UIWidget DisplayMessage;
    public UIWidget DisplayList;

    public UISprite TabSendMessage;
    public UISprite TabMessageInbox;
    public UISprite TabMessageOutbox;

    public UILabel LabelUnreadMessages;
    public UILabel MessageLabelPlayerName;
    public UIInput MessageInputFieldSubject;
    public UIInput MessageInputFieldText;
    public UIButton MessageButtonSend;
    public UILabel MessageLabelCharsRemaining;
    public UIScrollView MessageScrollView;

    public UIGrid ScrollViewGrid;
    public UIScrollView ScrollView;
    public UIButton ScrollViewButtonDeleteMessages;
    public UINumberInput ScrollViewPageInput;

	public GUIMessageMenuElement MessageMenuElement;

	/// <summary>
	/// Holds the rows currently in the grid, so they can be destroyed, refreshed and read for
	/// selection.
	/// </summary>
	private readonly List<GUIMessageMenuElement> messageMenuElements = new List<GUIMessageMenuElement>();

    private void Awake()
    {
        // The text field's change callback keeps the remaining-character label current. Both
        // fields filter each typed character through Validate.
        MessageInputFieldText.onChange.Add(new EventDelegate(this, "OnChangeInput"));
        MessageInputFieldSubject.onValidate += Validate;
        MessageInputFieldText.onValidate += Validate;
    }

    /// <summary>
    /// Keeps letters, digits, punctuation, whitespace and symbols. Any other character, such as a
    /// control character, returns '\0', which the input field treats as rejected.
    /// </summary>
    private char Validate(string text, int pos, char ch)
    {
        if (char.IsLetterOrDigit(ch) || char.IsPunctuation(ch) || char.IsWhiteSpace(ch) || char.IsSymbol(ch))
            return ch;
        return '\0';
    }

    public void UpdateOpenMessages()
    {
        LabelUnreadMessages.text = MessageManager.UnreadMessages.ToString();
        // The unread counter is hidden at zero. Each row then refreshes its own unread marker.
        LabelUnreadMessages.gameObject.SetActive(MessageManager.UnreadMessages > 0);

        messageMenuElements.ForEach(obj => obj.UpdateUnreadMessage());
    }

    public void OnClickWriteMessage()
    {
        MessageManager.Initialize(MessageManager.Tab.MessageWrite, 0);
    }
    public void ShowWriteMessageMenu()
    {
        //update visuals:
        DisplayMessage.gameObject.SetActive(true);
        DisplayList.gameObject.SetActive(false);
        TabMessageInbox.gameObject.SetActive(false);
        TabMessageOutbox.gameObject.SetActive(false);
        TabSendMessage.gameObject.SetActive(true);

        // Falls back to a translated placeholder when no recipient is set.
        MessageLabelPlayerName.text = !string.IsNullOrEmpty(MessageManager.ActualPlayer) ? 
            MessageManager.ActualPlayer : TranslationManager.GetTranslation("messages_playerName");

        // Refreshes the character counter for whatever text the fields still hold.
        OnChangeInput();
    }

    public void ClearTextfields()
    {
        MessageInputFieldSubject.value = string.Empty;
        MessageInputFieldText.value = string.Empty;
    }

    public void OnClickMessageInbox()
    {
        MessageManager.Initialize(MessageManager.Tab.MessageInbox, 0);
    }
    public void ShowMessageInbox(List<MessageManager.Message> messages, int maxPage)
    {
        //update visuals:
        ScrollViewPageInput.Initialize(new EventDelegate(this, "OnChangePage"), MessageManager.ActualPage+1, maxPage, 1);
        DisplayMessage.gameObject.SetActive(false);
        DisplayList.gameObject.SetActive(true);
        TabMessageInbox.gameObject.SetActive(true);
        TabMessageOutbox.gameObject.SetActive(false);
        TabSendMessage.gameObject.SetActive(false);

        InstantiateItems(messages);
    }

    public void OnClickMessageOutbox()
    {
        MessageManager.Initialize(MessageManager.Tab.MessageOutbox, 0);
    }

    public void ShowMessageOutbox(List<MessageManager.Message> messages, int maxPage)
    {
        //update visuals:
        ScrollViewPageInput.Initialize(new EventDelegate(this, "OnChangePage"), MessageManager.ActualPage+1, maxPage, 1);
        DisplayMessage.gameObject.SetActive(false);
        DisplayList.gameObject.SetActive(true);
        TabMessageInbox.gameObject.SetActive(false);
        TabMessageOutbox.gameObject.SetActive(true);
        TabSendMessage.gameObject.SetActive(false);

        InstantiateItems(messages);
    }

    /// <summary>
    /// Converts back to 0-based: an entered 3 requests page 2. Values of zero or below are ignored.
    /// </summary>
    public void OnChangePage()
    {
        if(ScrollViewPageInput.ActualValue > 0)    
            MessageManager.Initialize(ScrollViewPageInput.ActualValue - 1);
    }

    public void OnClickPlayerName()
    {
        MessageManager.SearchPlayerRequest();
    }

    public void OnChangeInput()
    {
        // Example: a character limit of 500 and 120 typed characters show 380.
        MessageLabelCharsRemaining.text = (MessageInputFieldText.characterLimit - MessageInputFieldText.value.Length).ToString();
        // Short texts snap the scroll view back to the start.
        if (MessageInputFieldText.value.Length < 8)
            MessageScrollView.ResetPosition();
    }

    public void OnClickSendMessage()
    {
        MessageManager.SendMessageRequest(MessageInputFieldSubject.value, MessageInputFieldText.value);
    }

    public void OnClickClose()
    {
        GameManager.CloseOpenWindow();
    }

    public void OnClickSelectItem()
    {
        // Called by each row when its toggle is clicked. The button is enabled while any row is
        // selected.
        ScrollViewButtonDeleteMessages.isEnabled = messageMenuElements.Exists(obj => obj.IsSelected);
    }

    public void OnClickDeleteMessages()
    {
		// Collects the IDs of all selected rows and sends them in one request.
		List<int> deleteMessagesList = new List<int>();
		foreach(GUIMessageMenuElement element in messageMenuElements)
		{
			if(element.IsSelected)
				deleteMessagesList.Add(element.Data.ID);
		}
		
        MessageManager.DeleteMessageRequest(deleteMessagesList);
    }

    private void InstantiateItems(List<MessageManager.Message> messages)
    {
        // Does nothing while the window is inactive, since the coroutine cannot start on an
        // inactive object.
        if (gameObject.activeSelf)
        {
            // Old rows are destroyed first, and the delete button is disabled because no new row
            // is selected yet.
            messageMenuElements.ForEach(obj => Destroy(obj.gameObject));
            messageMenuElements.Clear();
            ScrollViewButtonDeleteMessages.isEnabled = false;
            bool isOdd = true;

            foreach (MessageManager.Message entry in messages)
            {
                GameObject messageMenuElement = Instantiate(MessageMenuElement.gameObject) as GameObject; 
                messageMenuElement.transform.parent = ScrollViewGrid.transform;
                messageMenuElement.transform.localScale = Vector3.one;

                GUIMessageMenuElement element = messageMenuElement.GetComponent<GUIMessageMenuElement>();
                element.Initialize(entry, isOdd);
                messageMenuElements.Add(element);

                // Alternates row colours, starting with the odd colour on the first row.
                isOdd = !isOdd;
            }

            StartCoroutine(UpdateScrollView());
        }
    }

    #region hacks
    /// <summary>
    /// Waits a frame so the new rows are in the grid before it repositions, then another frame
    /// before resetting the scroll position.
    /// </summary>
    private System.Collections.IEnumerator UpdateScrollView()
    {
        yield return null;
        ScrollViewGrid.repositionNow = true;
        yield return null;
        ScrollView.ResetPosition();
    }
    #endregion
}
