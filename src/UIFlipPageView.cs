/*
 * Pages a list of GameObjects across a fixed set of anchor points. Each page reparents its slice
 * of elements onto PositionPoints and hides all the others, and the forward and backward buttons
 * step between pages.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary> This class helps to display an endless lists of gameobjects in various places. </summary>
public class UIFlipPageView : MonoBehaviour {
  public List<Transform> PositionPoints;
  public UIButton ButtonForward;
  public UIButton ButtonBackward;

  private List<GameObject> allElements;
  private int currentPage;

  public int GetMaxPages {
    // Counts the pages needed for all elements, e.g. 7 elements on 3 points gives 3 pages, and the
    // last page shows element 6 on point 0.
    get { return Mathf.CeilToInt((float)allElements.Count / (float)PositionPoints.Count); }
  }

  public void Initialize(List<GameObject> elements) {
    allElements = elements;

    // -1 lets the following SwitchPage(0) pass its same-page check.
    currentPage = -1;
    SwitchPage(0);
    // Handlers are added only to empty onClick lists, so calling Initialize again adds no
    // duplicates.
    if (ButtonForward != null && ButtonForward.onClick.Count == 0) {
      ButtonForward.onClick.Add(new EventDelegate(this, "PageUp"));
    }
    if (ButtonBackward != null && ButtonBackward.onClick.Count == 0) {
      ButtonBackward.onClick.Add(new EventDelegate(this, "PageDown"));
    }
  }

  public void SwitchPage(int page) {
    // Only the upper bound is checked here; SetButtonStates disables the backward button on page
    // 0.
    if (page != currentPage && page < GetMaxPages) {
      for (int i = 0; i < allElements.Count; i++) {
        int start = page * PositionPoints.Count;
        if (i >= start && i < (page + 1) * PositionPoints.Count) {
          allElements[i].gameObject.SetActive(true);
          allElements[i].transform.parent = PositionPoints[i - start];
          allElements[i].transform.localPosition = Vector3.zero;
        } else {
          allElements[i].gameObject.SetActive(false);
        }
      }
      currentPage = page;
      SetButtonStates();
    }
  }

  public void PageUp() {
    SwitchPage(currentPage + 1);
  }

  public void PageDown() {
    SwitchPage(currentPage - 1);
  }

  private void SetButtonStates() {
    if (ButtonForward != null) {
      ButtonForward.isEnabled = !(currentPage == GetMaxPages - 1);
    }
    if (ButtonBackward != null) {
      ButtonBackward.isEnabled = !(currentPage == 0);
    }
  }
}
