/*
 * Animates a number label and an optional bar from the current value to a new one. ChangeValue
 * queues targets in incrementElements, and only the first queued target starts
 * ChangeValueCoroutine. Each run removes the queue head when it finishes and starts the next, so
 * changes play one after another. ChangeValueImmediately clears the queue and jumps to a value,
 * which is also what happens when the object is inactive or gets disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIDigitIncrement : MonoBehaviour {
  [SerializeField] private UILabel labelDigit;
  [SerializeField] private UISimpleBar simpleBar;
  [SerializeField] private UILabel labelDigitChange;

  [SerializeField] private UITweener tweenPlayed;

  public int ActualValue { get; private set; }

  private List<IncrementElement> incrementElements = new List<IncrementElement>();
  private IEnumerator activeCoroutine;

  private void Awake() {
    // -1 marks that no value is set yet, so a first animated change counts up from -1 unless
    // ChangeValueImmediately ran first.
    ActualValue = -1;
    if (labelDigitChange != null) {
      labelDigitChange.gameObject.SetActive(false);
    }
  }

  private void OnDisable() {
    // Deactivating stops a running animation, so the last queued value is set at once.
    if (incrementElements.Count > 0) {
      ChangeValueImmediately(incrementElements[incrementElements.Count - 1].NewValue);
    }
  }

  public void ChangeValueImmediately(int newValue) {
    if (activeCoroutine != null) {
      StopCoroutine(activeCoroutine);
    }
    incrementElements.Clear();
    ActualValue = newValue;
    if (labelDigit != null) {
      labelDigit.text = newValue.ToString();
    }
    if (simpleBar != null) {
      simpleBar.CurrentValue = newValue;
    }
    if (labelDigitChange != null) {
      labelDigitChange.gameObject.SetActive(false);
    }
  }

  public void ChangeValue(int newValue, float seconds) {
    if (gameObject.activeInHierarchy) {
      // A target equal to the last queued one, or to ActualValue when the queue is empty, adds
      // nothing.
      if ((incrementElements.Count == 0 && newValue != ActualValue)
          || (incrementElements.Count > 0 && newValue != incrementElements[incrementElements.Count - 1].NewValue)) {
        IncrementElement element = new IncrementElement();
        element.NewValue = newValue;
        seconds = seconds >= 0 ? seconds : 0;
        element.Seconds = seconds;
        incrementElements.Add(element);
        if (incrementElements.Count == 1) {
          activeCoroutine = ChangeValueCoroutine(newValue, seconds);
          StartCoroutine(activeCoroutine);
        }
      }
    } else {
      ChangeValueImmediately(newValue);
    }
  }

  private IEnumerator ChangeValueCoroutine(int newValue, float seconds) {
    int difference = newValue - ActualValue;
    float valueChangePerSecond = difference / seconds;
    double val = ActualValue;
    float timer = 0f;
    // ActualValue takes the target before animating, so the next queued change computes its
    // difference from this target and not from the displayed number.
    ActualValue = newValue;

    tweenPlayed.Toggle();

    if (labelDigitChange != null) {
      labelDigitChange.gameObject.SetActive(true);
      // Shows the signed difference, e.g. going from 100 to 160 over 2 seconds displays +60 and
      // counts at 30 per second.
      labelDigitChange.text = (difference >= 0 ? "+" + difference : difference.ToString());
    }
    // With zero seconds the loop never runs and the final value is shown at once.
    while (timer < seconds) {
      val += valueChangePerSecond * Time.deltaTime;
      timer += Time.deltaTime;
      if (labelDigit != null) {
        labelDigit.text = Mathf.RoundToInt((float)val).ToString();
      }
      if (simpleBar != null) {
        simpleBar.CurrentValue = (float)val;
      }
      yield return null;
    }

    if (labelDigit != null) {
      labelDigit.text = newValue.ToString();
    }

    if (simpleBar != null) {
      simpleBar.CurrentValue = newValue;
    }

    if (labelDigitChange != null) {
      labelDigitChange.gameObject.SetActive(false);
    }

    if (incrementElements.Count > 0) {
      incrementElements.RemoveAt(0);
    }

    if (incrementElements.Count > 0) {
      activeCoroutine = ChangeValueCoroutine(incrementElements[0].NewValue, incrementElements[0].Seconds);
      StartCoroutine(activeCoroutine);
    }
  }

  private struct IncrementElement {
    public int NewValue;
    public float Seconds;
  }
}
