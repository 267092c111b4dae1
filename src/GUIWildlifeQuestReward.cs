/*
 * Reward popup. Initialize opens it and fills the reward slots in a fixed order: every item first,
 * then one slot each for money, experience and diamonds when they are above zero. Remaining slots
 * are hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIWildlifeQuestReward : GUIBase {
    //--- EditorProperties ---------------------------

    [SerializeField]
    private List<GUIItemCount> guiItemElements;

    //--- Methods -------------------

    #region Open & Closee

    public void Initialize(List<ProductionManager.Item> itemRewards, int moneyReward, int expReward, int diamondReward)
    {
        Open();

        bool moneyTaken = false;
        bool expTaken = false;
        bool diamondTaken = false;
        // For example, 1 item, 50 money, 0 experience and 2 diamonds over 4 slots give the item in
        // slot 0, money in 1, diamonds in 2 and slot 3 hidden. Rewards beyond the slot count are
        // not shown.
        for (int i = 0; i < guiItemElements.Count; i++)
        {
            if (itemRewards != null && i < itemRewards.Count)
            {
                guiItemElements[i].gameObject.SetActive(true);
                guiItemElements[i].Initialize(itemRewards[i]);
            }
            else if (!moneyTaken && moneyReward > 0)
            {
                guiItemElements[i].gameObject.SetActive(true);
                guiItemElements[i].Initialize("upcoin", moneyReward);
                moneyTaken = true;
            }
            else if (!expTaken && expReward > 0)
            {
                guiItemElements[i].gameObject.SetActive(true);
                guiItemElements[i].Initialize("Level", expReward);
                expTaken = true;
            }
            else if (!diamondTaken && diamondReward > 0)
            {
                guiItemElements[i].gameObject.SetActive(true);
                guiItemElements[i].Initialize("Diamant", diamondReward);
                diamondTaken = true;
            }
            else
            {
                guiItemElements[i].gameObject.SetActive(false);
            }
        }
    }

    #endregion
}
