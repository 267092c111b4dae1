/*
 * Temporarily blocks a UIButton. Start moves its onClick handlers into a private copy and puts
 * Click in their place, which shows a translated popup keyed by the shared static DisableText.
 * Delete puts the saved handlers back and removes this component.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI disablecode
/// </summary>
public class UIChangeTutorialButtonDisable : MonoBehaviour {
  public static string DisableText;
  private UIButton button;
  private List<EventDelegate> eventDelegate;

  public UIChangeTutorialButtonDisable() { }

  private void Start() {
    this.button = this.GetComponent<UIButton>();
    if (this.button != null) {
      this.eventDelegate = new List<EventDelegate>(this.button.onClick);
      this.button.onClick.Clear();
      this.button.onClick.Add(new EventDelegate(this, "Click"));
    } else {
      Debug.LogWarning("No UIButton on this object");
    }
  }

  public void Click() {
    PopupManager.NewPopup(TranslationManager.GetTranslation(DisableText),
                          TranslationManager.GetTranslation("Okay"));
  }

  /// <summary>
  /// Destroies this instance of UIChangeTutorialButtonDisable
  /// and restores the onClick function to the button
  /// </summary>
  public void Delete() {
    if (this.button != null) {
      // Assigns the saved copy, so any handler added to the button while it was blocked is
      // dropped.
      this.button.onClick = this.eventDelegate;
    }

    Destroy(this);
  }
}
