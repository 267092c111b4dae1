/*
 * Shows a blocking error panel whose text and single button depend on an error type. Initialize
 * opens the error menu, remembers the type and fills the labels. OnClickConfirm later acts on that
 * remembered type: it restarts networking, sends the player to the store and quits, or just quits.
 */
using UnityEngine;

public class GUIError : GUIBase
{
	[SerializeField]
	private UILabel labelDescription;

	[SerializeField]
	private UILabel labelButton;

	private GUIError.ErrorType errorType;

	public enum ErrorType
	{
		InternetConnection,
		AppUpdate,
		Maintenance,
		DatabaseInaccessible,
		Ban
	}

	public void Initialize(GUIError.ErrorType errorType)
	{
		GameManager.OpenErrorMenu();
		// Kept so that OnClickConfirm, which the button calls later, runs the action that matches
		// the text shown.
		this.errorType = errorType;
		switch (errorType)
		{
		case GUIError.ErrorType.InternetConnection:
			// Connection, maintenance and database errors can appear before translations are
			// loaded, so they fall back to built-in English; the database case reuses the
			// maintenance sentence.
			this.labelDescription.text = ((!TranslationManager.IsInitialized) ? "No internet connection! Try again?" : TranslationManager.GetTranslation("popup_internetConnectionMissing"));
			this.labelButton.text = ((!TranslationManager.IsInitialized) ? "Retry" : TranslationManager.GetTranslation("Retry"));
			break;
		case GUIError.ErrorType.AppUpdate:
			// Update and ban texts are always looked up through TranslationManager, with no
			// fallback.
			this.labelDescription.text = TranslationManager.GetTranslation("popup_appUpdate");
			this.labelButton.text = TranslationManager.GetTranslation("Okay");
			break;
		case GUIError.ErrorType.Maintenance:
			this.labelDescription.text = ((!TranslationManager.IsInitialized) ? "The game is currently unavailable due to maintenance. Please try again later!" : TranslationManager.GetTranslation("popup_serverMaintenance"));
			this.labelButton.text = ((!TranslationManager.IsInitialized) ? "Retry" : TranslationManager.GetTranslation("Retry"));
			break;
		case GUIError.ErrorType.DatabaseInaccessible:
			this.labelDescription.text = ((!TranslationManager.IsInitialized) ? "The game is currently unavailable due to maintenance. Please try again later!" : TranslationManager.GetTranslation("popup_databaseInaccessible"));
			this.labelButton.text = ((!TranslationManager.IsInitialized) ? "Retry" : TranslationManager.GetTranslation("Retry"));
			break;
		case GUIError.ErrorType.Ban:
			this.labelDescription.text = TranslationManager.GetTranslation("popup_ban");
			this.labelButton.text = TranslationManager.GetTranslation("Okay");
			break;
		}
	}

	public void OnClickConfirm()
	{
		switch (this.errorType)
		{
		case GUIError.ErrorType.InternetConnection:
			NetworkManager.Restart();
			break;
		case GUIError.ErrorType.AppUpdate:
			// The update case opens the store page and then quits; connection, maintenance and
			// database errors all restart the network layer instead.
			GameManager.OpenGameStorePage();
			Application.Quit();
			break;
		case GUIError.ErrorType.Maintenance:
			NetworkManager.Restart();
			break;
		case GUIError.ErrorType.DatabaseInaccessible:
			NetworkManager.Restart();
			break;
		case GUIError.ErrorType.Ban:
			Application.Quit();
			break;
		}
	}
}
