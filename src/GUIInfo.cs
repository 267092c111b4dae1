/*
 * Info window whose buttons open the terms, privacy and imprint pages with Application.OpenURL and
 * ask NetworkRequests for the support link.
 */
using UnityEngine;

public class GUIInfo : GUIBase
{
	public void OnClickTermsOfUse()
	{
		Application.OpenURL("https://publisher.example/terms");
	}
	
	public void OnClickDataPrivacy()
	{
		Application.OpenURL("https://publisher.example/mprivacy");
	}
	
	public void OnClickImprint()
	{
		Application.OpenURL("https://publisher.example/imprint");
	}
	
	public void OnClickSupport()
	{
		NetworkRequests.GetSupportlink();
	}
}
