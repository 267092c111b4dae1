using UnityEngine;

/// <summary>
/// Bottom panel shared by the shop and the relations window: a header, a warning line and two
/// scroll views with a table each (0 the plain list, 1 the friends list), of which one is shown.
/// The windows put their elements into the table of the shown scroll view.
/// </summary>
public class GUIBottom : GUIBase
{
    /// <summary>
    /// The label displaying the title.
    /// </summary>
    [SerializeField]
    private UILabel labelHeader;

    /// <summary>
    /// The label displaying a warning in place of an empty list.
    /// </summary>
    [SerializeField]
    private UILabel labelWarning;

    /// <summary>
    /// Scroll view 0, the plain list.
    /// </summary>
    [SerializeField]
    private UIScrollView scrollViewList;

    /// <summary>
    /// The table of scroll view 0.
    /// </summary>
    [SerializeField]
    private UITable tableList;

    /// <summary>
    /// Centres scroll view 0 on an element.
    /// </summary>
    [SerializeField]
    private UICenterOnChild centerList;

    /// <summary>
    /// Scroll view 1, the friends list.
    /// </summary>
    [SerializeField]
    private UIScrollView scrollViewFriends;

    /// <summary>
    /// The table of scroll view 1.
    /// </summary>
    [SerializeField]
    private UITable tableFriends;

    /// <summary>
    /// Centres scroll view 1 on an element.
    /// </summary>
    [SerializeField]
    private UICenterOnChild centerFriends;

    /// <summary>
    /// The index of the shown scroll view.
    /// </summary>
    private int actualScrollView;

    /// <summary>
    /// Shows the scroll view of the given index and hides the other one and the warning.
    /// </summary>
    /// <param name="index">0 for the plain list, 1 for the friends list.</param>
    public void ChangeScrollView(int index)
    {
        this.actualScrollView = index;

        this.scrollViewList.gameObject.SetActive(index == 0);
        this.scrollViewFriends.gameObject.SetActive(index == 1);
        this.labelWarning.gameObject.SetActive(false);
    }

    /// <summary>
    /// Changes the title.
    /// </summary>
    /// <param name="text">The new title.</param>
    public void ChangeHeader(string text)
    {
        this.labelHeader.text = text;
    }

    /// <summary>
    /// Shows a warning until the next change of the scroll view.
    /// </summary>
    /// <param name="text">The warning.</param>
    public void ChangeWarning(string text)
    {
        this.labelWarning.text = text;
        this.labelWarning.gameObject.SetActive(true);
    }

    /// <summary>
    /// Orders the shown table anew and scrolls back to its start.
    /// </summary>
    public void ResetScrollView()
    {
        (this.actualScrollView == 1 ? this.tableFriends : this.tableList).repositionNow = true;
        (this.actualScrollView == 1 ? this.scrollViewFriends : this.scrollViewList).ResetPosition();
    }

    /// <summary>
    /// Puts an element into the table of the shown scroll view.
    /// </summary>
    /// <param name="element">The element.</param>
    /// <param name="centerOn">True to scroll the view to the element.</param>
    public void AddElementsToTable(GameObject element, bool centerOn)
    {
        UITable table = this.actualScrollView == 1 ? this.tableFriends : this.tableList;

        element.transform.parent = table.transform;
        element.transform.localScale = Vector3.one;
        table.repositionNow = true;

        if (centerOn)
        {
            (this.actualScrollView == 1 ? this.centerFriends : this.centerList).CenterOn(element.transform);
        }
    }

    /// <summary>
    /// Handles the close button: closes the window using this panel.
    /// </summary>
    public void OnClickClose()
    {
        GameManager.CloseOpenWindow();
    }
}
