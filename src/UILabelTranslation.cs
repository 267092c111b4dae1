using UnityEngine;

/// <summary> Enables translations to be set via Unity-inspector. Just set the translationKey and add any label you like.</summary>
public class UILabelTranslation : MonoBehaviour {
  [SerializeField] private string translationKey;
  [SerializeField] private UILabel label;

  private void Start() {
    // An unassigned label falls back to a UILabel on the same object; with neither, nothing
    // happens.
    if (!label) {
      label = GetComponent<UILabel>();
    }

    if (label) {
      label.text = TranslationManager.GetTranslation(translationKey);
    }
  }
}
