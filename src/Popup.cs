/*
 * Holds Inspector-set references to a popup's background, text label and buttons, each with its
 * button, label and sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class Popup : MonoBehaviour
{
	[System.Serializable]
	public class ButtonScripts
	{
		public UIButton ButtonScript;
		public UILabel LabelScript;
		public UISprite SpriteScript;
	}

	public UISprite BackgroundSprite;
	public UILabel Label;
	public List<ButtonScripts> Buttons;
}
