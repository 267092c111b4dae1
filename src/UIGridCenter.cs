/*
 * Lets NGUI lay out the grid as usual, then shifts the grid so its visible children sit centred on
 * CenterPosition.
 */
using UnityEngine;

/// <summary>
/// Takes the UIGrid and realignes it to the center
/// </summary>
public class UIGridCenter : UIGrid {
  public Vector3 CenterPosition = new Vector3(0f, 0f);

  [ContextMenu("Execute")]
  public override void Reposition() {
    base.Reposition();
    int childCounter = 0;
    for (int i = 0; i < transform.childCount; i++) {
      Transform t = transform.GetChild(i);
      if (!NGUITools.GetActive(t.gameObject) && hideInactive) {
        continue;
      }
      childCounter++;
    }

    float cell = ((int)arrangement == (int)Arrangement.Horizontal ? cellWidth : cellHeight) / 2f;
    if ((int)arrangement == (int)Arrangement.Horizontal) {
      // Moves half a cell per extra child, e.g. 3 children of width 100 place the grid 100 left of
      // CenterPosition.
      transform.localPosition = CenterPosition - new Vector3((childCounter - 1) * cell, 0f);
    } else {
      transform.localPosition = CenterPosition + new Vector3(0f, (childCounter - 1) * cell);
    }
  }
}
