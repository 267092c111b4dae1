/*
 * Provides a number field with step buttons, kept in a range that Initialize sets. Typing updates
 * actualValue through OnChangeInput. The buttons, the Return key and submitting all go through
 * OnSubmitInput, which clamps the value, refreshes the display and runs the onSubmit delegate.
 */
using UnityEngine;

public class UINumberInput : MonoBehaviour {
  [SerializeField] private UIInput input;
  [SerializeField] private UILabel labelInput;
  [SerializeField] private UIButton buttonForward;
  [SerializeField] private UIButton buttonBackwards;
  public bool ShowMaxValue;

  private int actualValue;

  public int ActualValue {
    // Clamps on read, so a typed 25 with a max of 10 reads as 10 even before it is submitted.
    get { return Mathf.Clamp(actualValue, minValue, maxValue); }
  }

  private int minValue;
  private int maxValue;
  private EventDelegate onSubmit;

  private void Start() {
    // A held UIButtonPressed steps the value again and again through onPress, while a plain button
    // steps once per click.
    if (buttonForward is UIButtonPressed) {
      (buttonForward as UIButtonPressed).onPress.Add(new EventDelegate(this, "OnClickForward"));
    } else {
      buttonForward.onClick.Add(new EventDelegate(this, "OnClickForward"));
    }
    if (buttonBackwards is UIButtonPressed) {
      (buttonBackwards as UIButtonPressed).onPress.Add(new EventDelegate(this, "OnClickBackwards"));
    } else {
      buttonBackwards.onClick.Add(new EventDelegate(this, "OnClickBackwards"));
    }
    input.onChange.Add(new EventDelegate(this, "OnChangeInput"));
    input.onSubmit.Add(new EventDelegate(this, "OnSubmitInput"));
    input.keyboardType = UIInput.KeyboardType.NumberPad;
    input.validation = UIInput.Validation.Integer;
    labelInput.maxLineCount = 1;
    // Return sends a press and a click to the input's object.
    UIKeyBinding keyBinding = input.gameObject.AddComponent<UIKeyBinding>();
    keyBinding.action = UIKeyBinding.Action.PressAndClick;
    keyBinding.keyCode = KeyCode.Return;
    keyBinding.modifier = UIKeyBinding.Modifier.None;
  }

  public void Initialize(EventDelegate onSubmit, int actualValue, int maxValue, int minValue = 1) {
    this.actualValue = actualValue;
    this.minValue = minValue;
    this.maxValue = maxValue;
    this.onSubmit = onSubmit;
    UpdateDisplay();
  }

  private void OnClickForward() {
    actualValue++;
    OnSubmitInput();
  }

  private void OnClickBackwards() {
    actualValue--;
    OnSubmitInput();
  }

  private void OnChangeInput() {
    // int.TryParse sets 0 on failure, so an empty or lone "-" entry becomes 0 and is raised to
    // minValue by the next UpdateDisplay.
    int.TryParse(input.value, out actualValue);
  }

  private void UpdateDisplay() {
    // Writes the clamped value back, so a step past the range is undone, e.g. a forward step at a
    // max of 10 gives 11 and then 10.
    actualValue = Mathf.Clamp(actualValue, minValue, maxValue);
    if (ShowMaxValue) {
      input.value = actualValue.ToString();
      labelInput.text = actualValue + "/" + maxValue;
    } else {
      input.value = actualValue.ToString();
    }
    buttonBackwards.isEnabled = actualValue > minValue;
    buttonForward.isEnabled = actualValue < maxValue;
  }

  public void OnSubmitInput() {
    input.isSelected = false;
    UpdateDisplay();
    if (onSubmit != null) {
      onSubmit.Execute();
    }
  }
}
