/*
 * The owner's marketplace window. Open fills in the message field and, on every call, refreshes
 * each slot element. An element gets its marketplace slot, or the slot price if it lies past the
 * existing slots. OnClickClose sends the message only when it differs from the stored one.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIMarketplaceOverview : GUIBase
{
    [SerializeField]
    private UIInput inputMessage;
    [SerializeField]
    private List<GUIMarketplaceSlotElement> marketplaceSlotElements;

    private void Awake()
    {
        // Validate is attached once in Awake, so every typed character passes through it.
        inputMessage.onValidate += Validate;
    }

    private char Validate(string text, int pos, char ch)
    {
        // Letters, digits, punctuation, whitespace and symbols are kept. Any other character, such
        // as a control character, is replaced by '\0'.
        if (char.IsLetterOrDigit(ch) || char.IsPunctuation(ch) || char.IsWhiteSpace(ch) || char.IsSymbol(ch))
            return ch;

        return '\0';
    }

    public override void Open()
    {
        // The message is loaded only when the window was closed. Calling Open on an open window
        // keeps the text being edited but still refreshes the slots.
        if (!gameObject.activeSelf)
        {
            base.Open();

            if (string.IsNullOrEmpty(MarketplaceManager.ActualMarketplace.Message))
                inputMessage.label.text = TranslationManager.GetTranslation("marketplace_overview_noMessage");
            else
                inputMessage.value = MarketplaceManager.ActualMarketplace.Message;
        }

        for (int i = 0; i < marketplaceSlotElements.Count; i++)
        {
            if (MarketplaceManager.ActualMarketplace.MarketplaceSlots != null &&
                i < MarketplaceManager.ActualMarketplace.MarketplaceSlots.Count)
            {
                marketplaceSlotElements[i].Initialize(MarketplaceManager.ActualMarketplace.MarketplaceSlots[i]);
            }
            else
            {
                marketplaceSlotElements[i].Initialize(MarketplaceManager.ActualMarketplace.MarketplaceSlotPrice);
            }
        }
    }

    public void OnClickClose()
    {
        // A value equal to the translated no-message text counts as an empty message.
        string newMessage = inputMessage.value == TranslationManager.GetTranslation("marketplace_overview_noMessage") ? string.Empty : inputMessage.value;

        if (MarketplaceManager.ActualMarketplace != null && newMessage != MarketplaceManager.ActualMarketplace.Message)
        {
            MarketplaceManager.SetMarketplaceMessage(newMessage);
        }
        Close();
    }
}
