/*
 * Plays the level-up window. ShowWindow opens the window, writes the player's level into the
 * description and starts a coroutine. The coroutine hides everything, then reveals one unlock
 * element every 0.75 seconds and centres the view on each one. After that it pops in reward
 * displays for items, money and diamonds. Clicking an element calls ShowLevelupInfoClickBlocker,
 * which resets all elements and shows a blocker; clicking the blocker resets the remembered
 * element. Close also tells LevelupManager that the window has closed.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUILevelupMenu : GUIBase
{
    [SerializeField]
    private List<GUILevelupMenuElement> levelupElements = new List<GUILevelupMenuElement>();
    [SerializeField]
    private List<GUIItemCount> itemRewardDisplays = new List<GUIItemCount>();
    [SerializeField]
    private UICenterOnChild centerObject;
    [SerializeField]
    private UIScrollView scrollView;
    [SerializeField]
    private ParticleSystem particleButterflies;
    [SerializeField]
    private UILabel labelDesc;
    [SerializeField]
    private UISprite levelupInfoClickBlocker;

    /// <summary>
    /// Element whose name is shown at the moment. It is set by ShowLevelupInfoClickBlocker and read
    /// when the blocker is clicked, so an element has to be clicked before the blocker.
    /// </summary>
    private GUILevelupMenuElement actualLevelupInfoElement;

    private void Start()
    {
        // Automatic centring starts off. CenterOn is called directly from the coroutine and from
        // the click handler.
        centerObject.enabled = false;
    }

    public void ShowWindow()
    {
        Open();

        levelupInfoClickBlocker.gameObject.SetActive(false);

        labelDesc.text = TranslationManager.GetTranslation("popup_levelup_desc").Replace("%%VARIABLE%%", GameManager.Player.Level.ToString());

        StartCoroutine(PlaceLevelUpElementsCoroutine());
    }

    private System.Collections.IEnumerator PlaceLevelUpElementsCoroutine()
    {
        // Everything is hidden first, so a reopened window plays the reveal again from an empty
        // state.
        levelupElements.ForEach(obj => obj.Hide());
        itemRewardDisplays.ForEach(obj => obj.gameObject.SetActive(false));

        yield return new WaitForSeconds(0.25f);

        // Loops over all elements but fills only as many as there are level-up infos. With 5
        // elements and 2 infos, elements 2 to 4 stay hidden and the 0.75-second wait happens only
        // twice.
        for (int i = 0; i < levelupElements.Count; i++)
        {
            if(i < LevelupManager.LevelupInfos.Count)
            {
                yield return new WaitForSeconds(0.75f);

                levelupElements[i].Initialize(LevelupManager.LevelupInfos[i]);
                centerObject.CenterOn(levelupElements[i].transform);
            }
        }

        yield return new WaitForSeconds(1);

        scrollView.ResetPosition();

        bool moneyDisplayed = false;
        bool diamondsDisplayed = false;

        // Slots are filled in order: items first, then one slot for money if it is positive, then
        // one for diamonds if they are positive. With 2 items, money, diamonds and 4 slots, slots
        // 0 and 1 show items, slot 2 money and slot 3 diamonds. With only 3 slots, the diamonds
        // are not shown.
        for (int i = 0; i < itemRewardDisplays.Count; i++)
        {
            if (LevelupManager.LevelupItems != null && i < LevelupManager.LevelupItems.Count)
            {
                itemRewardDisplays[i].gameObject.SetActive(true);
                // Each shown slot restarts its scale tween from the beginning, so the pop-in plays
                // again.
                TweenScale tween = itemRewardDisplays[i].GetComponent<TweenScale>();
                tween.ResetToBeginning();
                tween.PlayForward();

                itemRewardDisplays[i].Initialize("Icon_" + LevelupManager.LevelupItems[i].ID, LevelupManager.LevelupItems[i].Amount);
            }
            else if (!moneyDisplayed && LevelupManager.LevelupMoney > 0)
            {
                itemRewardDisplays[i].gameObject.SetActive(true);
                TweenScale tween = itemRewardDisplays[i].GetComponent<TweenScale>();
                tween.ResetToBeginning();
                tween.PlayForward();

                itemRewardDisplays[i].Initialize("upcoin", LevelupManager.LevelupMoney);
                moneyDisplayed = true;
            }
            else if (!diamondsDisplayed && LevelupManager.LevelupDiamonds > 0)
            {
                itemRewardDisplays[i].gameObject.SetActive(true);
                TweenScale tween = itemRewardDisplays[i].GetComponent<TweenScale>();
                tween.ResetToBeginning();
                tween.PlayForward();

                itemRewardDisplays[i].Initialize("Diamant", LevelupManager.LevelupDiamonds);
                diamondsDisplayed = true;
            }
        }
    }

    public override void Close()
    {
        // Only an active window notifies LevelupManager, so calling Close again does not report
        // the close twice.
        if (gameObject.activeSelf)
        {
            LevelupManager.CloseWindow();

            base.Close();
        }
    }

    public void ShowLevelupInfoClickBlocker(GUILevelupMenuElement levelupInfoElement)
    {
        // Every element is reset first, so only the one just clicked stays enlarged.
        levelupElements.ForEach(obj => obj.Reset());

        actualLevelupInfoElement = levelupInfoElement;
        levelupInfoClickBlocker.gameObject.SetActive(true);
        centerObject.CenterOn(levelupInfoElement.transform);
    }

    public void OnClickLevelupInfoClickBlocker()
    {
        levelupInfoClickBlocker.gameObject.SetActive(false);
        actualLevelupInfoElement.Reset();
    }
}
