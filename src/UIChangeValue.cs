using UnityEngine;

/// <summary>
/// Simple script to display a number between a min and max value with only two UIButtons.
/// THIS ONLY WORKS WITH UIBUTTONS NOT ON A SCROLLVIEW!!! INSTEAD USE UIBUTTONPRESSED!!!
/// </summary>
public class UIChangeValue : MonoBehaviour {
  /// <summary>
  /// Both buttons must be assigned before Start, because Start dereferences them.
  /// </summary>
  [SerializeField] private UIButton buttonLess;
  [SerializeField] private UIButton buttonMore;
  [SerializeField] private UILabel labelValue;
  [SerializeField] private int minValue;
  [SerializeField] private int maxValue;
  public int Value;

  public EventDelegate OnChange;

  /// <summary> Re-initializes the updated display with the updated values from the inspector. </summary>
  public void Initialize() {
    Initialize(minValue, maxValue, Value);
  }

  /// <summary> Re-initializes the updated display with the given parameters, also overwriting
  /// the inspector values for min and max. </summary>
  public void Initialize(int minValue, int maxValue) {
    Initialize(minValue, maxValue, Value);
  }

  /// <summary> Re-initializes the updated display with the given parameters and set the inital value,
  /// also overwriting the inspector values for min and max. </summary>
  public void Initialize(int minValue, int maxValue, int actualValue) {
    // The range is not checked; with minValue above maxValue, the value becomes minValue and both
    // buttons disable.
    this.minValue = minValue;
    this.maxValue = maxValue;
    if (actualValue < minValue) {
      Value = minValue;
    } else if (actualValue > maxValue) {
      Value = maxValue;
    } else {
      Value = actualValue;
    }

    UpdateDisplay();
  }

  #region Unity Events

  private void Start() {
    if (buttonLess is UIButtonPressed) {
      (buttonLess as UIButtonPressed).onPress.Add(new EventDelegate(this, "OnClickLess"));
    } else {
      buttonLess.onClick.Add(new EventDelegate(this, "OnClickLess"));
    }

    if (buttonMore is UIButtonPressed) {
      (buttonMore as UIButtonPressed).onPress.Add(new EventDelegate(this, "OnClickMore"));
    } else {
      buttonMore.onClick.Add(new EventDelegate(this, "OnClickMore"));
    }

    // This re-clamps the inspector Value and refreshes the buttons after the handlers are
    // attached.
    Initialize(minValue, maxValue);
  }

  #endregion

  /// <summary>
  /// Decrements without clamping; the range holds only because UpdateDisplay disables the button at
  /// the limit.
  /// </summary>
  private void OnClickLess() {
    Value--;
    UpdateDisplay();
  }

  private void OnClickMore() {
    Value++;
    UpdateDisplay();
  }

  private void UpdateDisplay() {
    labelValue.text = Value.ToString();
    buttonMore.isEnabled = Value < maxValue;
    buttonLess.isEnabled = Value > minValue;
    // OnChange must be assigned, because isValid is read on it directly; a null reference throws
    // here.
    if (OnChange.isValid) {
      OnChange.Execute();
    }
  }
}
