/*
 * Runs a developer start screen. On wake it fills the language, server, SSID and version labels
 * from the popups, the saved PlayerPrefs and GameManager, and builds one warning line from the
 * login state and the chosen server. The popup handlers refresh their labels, and the reset
 * handler restores the device identifier. OnStart stores the SSID before loading the Game scene.
 */
using UnityEngine;

public class GUIDeveloperStart : GUIBase
{
	[SerializeField]
	private UILabel labelLanguage;

	[SerializeField]
	private UIPopupList popupListLanguage;

	[SerializeField]
	private UILabel labelServer;

	[SerializeField]
	private UIPopupList popupListServer;

	[SerializeField]
	private UIInput inputSSID;

	[SerializeField]
	private GameObject transformSSID;

	[SerializeField]
	private UILabel labelWarning;

	[SerializeField]
	private UILabel labelVersion;

	private void Awake()
	{
		this.popupListLanguage.value = Application.systemLanguage.ToString();
		this.OnLanguageChange();
		// A saved SSID wins over the default; the device identifier is used only when none was
		// stored.
		this.inputSSID.value = PlayerPrefs.GetString("SSID", SystemInfo.deviceUniqueIdentifier);
		this.labelWarning.text = string.Empty;
		if (PlayerPrefs.HasKey("username") && PlayerPrefs.HasKey("userpassword"))
		{
			this.labelWarning.text += "You are currently logged in with User " + PlayerPrefs.GetString("username") + ". To log in via SSID, change to Device Account! ";
			this.transformSSID.SetActive(false);
		}
		else
		{
			this.transformSSID.SetActive(true);
			this.labelWarning.text = string.Empty;
		}
		// OnServerChange appends to labelWarning, so it runs after the lines above that clear it.
		this.OnServerChange();
		this.labelVersion.text = string.Concat(new string[]
		{
			"Client: ",
			GameManager.ClientVersion,
			"\nServer: ",
			GameManager.ServerVersion
		});
	}

	public void OnLanguageChange()
	{
		this.labelLanguage.text = this.popupListLanguage.value;
	}

	public void OnServerChange()
	{
		this.labelServer.text = this.popupListServer.value;
		if (this.popupListServer.value != "DevServer")
		{
			this.labelWarning.text += "Live Server may not be supported in this client version. ";
		}
	}

	public void OnSSIDReset()
	{
		this.inputSSID.value = SystemInfo.deviceUniqueIdentifier;
	}

	public void OnStart()
	{
		// PlayerPrefs.Save writes the value to disk before the scene switch replaces this screen.
		PlayerPrefs.SetString("SSID", this.inputSSID.value);
		PlayerPrefs.Save();
		Application.LoadLevel("Game");
	}
}
