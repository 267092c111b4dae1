/*
 * Turns a held button into a repeating one. A press fires onPress at once, and Update fires it
 * again after timeUntilSecondEvent, shortening each following interval. A pressTimer of -1 means
 * idle, and releasing or disabling the button resets it.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIButtonPressed : UIButton {
  private float pressTimer = -1f;
  private float pressValue;
  public float timeUntilSecondEvent;
  public float timeReduction;
  public float timeMin;

  public List<EventDelegate> onPress = new List<EventDelegate>();

  #region Unity Events

  protected override void OnPress (bool isPressed) {
    if (isEnabled) {
      base.OnPress (isPressed);
      if (isPressed && pressTimer < 0) {
        pressTimer = 0;
        pressValue = timeUntilSecondEvent;
        UIButton.current = this;
        EventDelegate.Execute(onPress);
      } else {
        pressTimer = -1;
        UIButton.current = null;
      }
    } else {
      pressTimer = -1;
      UIButton.current = null;
    }
  }

  private void Update() {
    if (!isEnabled || pressTimer < 0) {
      return;
    }
    pressTimer += Time.deltaTime;
    if (pressTimer >= pressValue) {
      if (Mathf.Abs(timeReduction) > 0 && pressValue > timeMin) {
        // Divides the interval before firing: 0.5 with timeReduction 2 and timeMin 0.1 gives waits
        // of 0.5, 0.25 and 0.125, then 0.1 onward.
        pressValue /= timeReduction;
        if (pressValue < timeMin) pressValue = timeMin;
      }
      pressTimer = 0;
      EventDelegate.Execute(onPress);
    }
  }

  #endregion
}
