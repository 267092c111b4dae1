using System;
using UnityEngine;

/// <summary>
/// Popup for reading one message, from a player or from the system.
/// </summary>
public class GUIPlayerMessage : GUIBase {

	#region Inspector

	[SerializeField]
	private UILabel labelPlayerName;
	[SerializeField]
	private UILabel labelSubject;
	[SerializeField]
	private UILabel labelText;
	[SerializeField]
	private UIButton buttonAnswer;
	[SerializeField]
	private UIScrollView scrollView;

	#endregion

	public void Initialize(MessageManager.Message message) {
		Open();

		// Set specific information
		this.labelPlayerName.text = message.PlayerName;

		// Playerid of 0 was sent by system/admin
		if (message.PlayerID != 0) {
			this.labelSubject.text = message.Subject;
			// Turns the literal two characters backslash n into real line breaks.
			this.labelText.text = message.Text.Replace(@"\n", "\n");
			this.buttonAnswer.gameObject.SetActive(true);
		} else {
			this.labelSubject.text = TranslationManager.GetTranslation(message.Subject);

			// Variables inside the text in index 1-
			string[] data = message.Text.Split('|');
			string text = TranslationManager.GetTranslation((string) data[0]);

			// Replace variables in string, if any
			switch (data[0]) {
				case "market_offer_bought_body":
					// This key expects at least five parts, e.g.
					// "market_offer_bought_body|a|b|c|d"; data[1] is not used here.
					text = text.Replace("%%VARIABLE2%%", data[2]);
					text = text.Replace("%%VARIABLE3%%", data[3]);
					text = text.Replace("%%VARIABLE4%%", data[4]);
				break;

				case "payment_done_body":
					text = text.Replace("%%amount%%", data[1]);
				break;

				default:
					// Default message has variable as last placeholder
					if (data.Length > 1) {
						text = text.Replace("%%VARIABLE%%", data[1]);
					}
				break;
			}

			// Apply it to display string
			this.labelText.text = text;
			this.labelText.text = this.labelText.text.Replace(@"\n", "\n");

			// Answer button only for messages from players
			this.buttonAnswer.gameObject.SetActive(message.PlayerID != 0);
		}

		// Reset scroll view position
		this.scrollView.ResetPosition();
	}

	#region UICallbacks

	public void OnClickAnswer() {
		// Initialize message manager to send a message to this particular user
		MessageManager.Initialize(this.labelPlayerName.text);

		// Close dialog since user wants to send a message now
		Close();
	}

	#endregion

}
