using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// GUI class for the daily login bonus.
/// </summary>
public class GUIDailyLoginBonus : GUIBase
{
    /// <summary>
    /// The game object containing all elements of the GUI.
    /// </summary>
    [SerializeField]
    private GameObject screenStart;

    /// <summary>
    /// The game object containing the slot machine element of the GUI.
    /// </summary>
    [SerializeField]
    private GameObject screenSlot;

    /// <summary>
    /// The game object containing the reward element of the GUI.
    /// </summary>
    [SerializeField]
    private GameObject screenReward;

    /// <summary>
    /// The UI label displaying the current day number.
    /// </summary>
    [SerializeField]
    private UILabel labelDay;

    /// <summary>
    /// The UI label displaying the level of the user.
    /// </summary>
    [SerializeField]
    private UILabel labelLevel;

    /// <summary>
    /// The GUI item for the slot machine containing the images of each ordinary item.
    /// </summary>
    [SerializeField]
    private GUIDailyLoginBonusSlotmachine slotmachineItems;

    /// <summary>
    /// The GUI item for the slot machine containing the labels of each multiplier.
    /// </summary>
    [SerializeField]
    private GUIDailyLoginBonusSlotmachine slotmachineMultiplier;

    /// <summary>
    /// A prefab used for all slot machine items for displaying the ordinary items.
    /// </summary>
    [SerializeField]
    private UISprite spriteSlotmachineItemPrefab;

    /// <summary>
    /// A prefab used for all slot machine items for displaying the multipliers.
    /// </summary>
    [SerializeField]
    private UILabel labelSlotmachineMultiplierPrefab;

    /// <summary>
    /// The particle system playing after the rewarding piece of music.
    /// </summary>
    [SerializeField]
    private ParticleSystem particleReward;

    /// <summary>
    /// The UI label displaying the text for the diamond reward.
    /// </summary>
    [SerializeField]
    private UILabel labelDiamondRewardDesc;

    /// <summary>
    /// The UI label displaying the icon for the reward.
    /// </summary>
    [SerializeField]
    private UISprite spriteRewardIcon;

    /// <summary>
    /// The UI label displaying the amount of the reward.
    /// </summary>
    [SerializeField]
    private UILabel labelRewardAmount;

    /// <summary>
    /// The UI button to stop the slot machine animation.
    /// </summary>
    [SerializeField]
    private UIButton buttonStopSlotmachine;

    /// <summary>
    /// The sound to play for the rewarding.
    /// </summary>
    [SerializeField]
    private AudioClip soundReward;

    /// <summary>
    /// The list of ordinary items being used by the slot machine.
    /// </summary>
    private List<UIWidget> spriteSlotmachineItems;

    /// <summary>
    /// The list of multipliers being used by the slot machine.
    /// </summary>
    private List<UIWidget> labelSlotmachineMultipliers;

    /// <summary>
    /// Determines if the rewarding is completed.
    /// </summary>
    private bool isRewarded = true;

    /// <summary>
    /// Opening an already visible menu does nothing, so a running slot machine is not restarted.
    /// </summary>
    public override void Open()
    {
        if (!this.gameObject.activeSelf)
        {
            // The base Open runs before the start screen is set up.
            base.Open();

            this.ShowStartScreen();
        }
    }

    /// <summary>
    /// Closing mid-flow still claims the bonus; isRewarded stops a second request after the reward
    /// screen.
    /// </summary>
    public override void Close()
    {
        // reward (only) if the 'okay' button wasn't clicked
        if (this.gameObject.activeSelf && !this.isRewarded)
        {
            DailyLoginBonusManager.GetRewardRequest();
        }

        // destroy all generated widget objects
        if (this.spriteSlotmachineItems != null)
        {
            // Widgets from ShowSlotScreen are destroyed here, otherwise each reopening would add
            // another set to the machine.
            this.spriteSlotmachineItems.ForEach(obj => Destroy(obj.gameObject));
            this.spriteSlotmachineItems.Clear();
        }

        // destroy all generated widget objects
        if (this.labelSlotmachineMultipliers != null)
        {
            this.labelSlotmachineMultipliers.ForEach(obj => Destroy(obj.gameObject));
            this.labelSlotmachineMultipliers.Clear();
        }

        // The base close runs last so the reward request and cleanup see the menu still active.
        base.Close();
    }

    /// <summary>
    /// Shows the start screen of the daily login bonus GUI.
    /// </summary>
    public void ShowStartScreen()
    {
        this.screenStart.SetActive(true);
        this.screenSlot.SetActive(false);
        this.screenReward.SetActive(false);

        this.labelDay.text = DailyLoginBonusManager.DayNumber.ToString();
        this.labelLevel.text = GameManager.Player != null ? GameManager.Player.Level.ToString() : "0";

        // Cleared here so closing from now on claims the bonus.
        this.isRewarded = false;
    }

    /// <summary>
    /// Shows the slot machine screen of the daily login bonus GUI.
    /// </summary>
    public void ShowSlotScreen()
    {
        // check if the player logged in for the first time in this version and missed the notification for login rewards
        if (DailyLoginBonusManager.Prizes == null || DailyLoginBonusManager.Prizes.Count <= 0 || DailyLoginBonusManager.Multipliers == null || DailyLoginBonusManager.Multipliers.Count <= 0)
        {
            // just get the bonus as fail safe
            DailyLoginBonusManager.GetRewardRequest();
            // With no prizes or multipliers the machine cannot be built; the reward is requested
            // straight away.
            return;
        }

        this.screenStart.SetActive(false);
        this.screenSlot.SetActive(true);
        this.screenReward.SetActive(false);
        this.buttonStopSlotmachine.isEnabled = true;

        // add a widget for every prize
        if (DailyLoginBonusManager.Prizes != null)
        {
            this.spriteSlotmachineItems = new List<UIWidget>();

            // Defaults to index 0 when no prize is marked final; if several are marked, the last
            // one wins.
            int finalRewardIndex = 0;
            for (int i = 0; i < DailyLoginBonusManager.Prizes.Count; i++)
            {
                DailyLoginBonusManager.Prize prize = DailyLoginBonusManager.Prizes[i];

                // The prefab component is re-fetched as UISprite so spriteName can be set below.
                UIWidget widgetItem = ((GameObject)Instantiate(this.spriteSlotmachineItemPrefab.gameObject)).GetComponent<UISprite>();
                widgetItem.transform.parent = this.slotmachineItems.transform;
                // Reparenting can change the scale, so it is reset to 1.
                widgetItem.transform.localScale = Vector3.one;

                (widgetItem as UISprite).spriteName = this.GetSpriteName(prize.RewardID);

                // check if the item is the final prize and set it's index
                if (prize.IsFinalReward)
                {
                    finalRewardIndex = i;
                }

                this.spriteSlotmachineItems.Add(widgetItem);
            }

            // initialize the slot machine once all items are created
            this.slotmachineItems.Initialize(this.spriteSlotmachineItems, finalRewardIndex);
        }
        else
        {
            Debug.LogError("Prizes is null");
        }

        // add a widget for every prize multiplier
        if (DailyLoginBonusManager.Multipliers != null)
        {
            this.labelSlotmachineMultipliers = new List<UIWidget>();

            // Same rule as for prizes: defaults to 0, last marked multiplier wins.
            int finalRewardIndex = 0;
            for (int i = 0; i < DailyLoginBonusManager.Multipliers.Count; i++)
            {
                DailyLoginBonusManager.Multiplier multiplier = DailyLoginBonusManager.Multipliers[i];

                UIWidget labelItem = ((GameObject)Instantiate(this.labelSlotmachineMultiplierPrefab.gameObject)).GetComponent<UILabel>();
                labelItem.transform.parent = this.slotmachineMultiplier.transform;
                labelItem.transform.localScale = Vector3.one;

                (labelItem as UILabel).text = multiplier.Value;

                // check if the item is the final multiplier and set it's index
                if (multiplier.IsFinalReward)
                {
                    finalRewardIndex = i;
                }

                this.labelSlotmachineMultipliers.Add(labelItem);
            }

            // initialize the slot machine once all items are created
            this.slotmachineMultiplier.Initialize(this.labelSlotmachineMultipliers, finalRewardIndex);
        }
        else
        {
            Debug.LogError("Multipliers is null");
        }
    }

    /// <summary>
    /// Handles the 'stop' button click to stop the slot machine.
    /// </summary>
    public void StopSlotMachine()
    {
        // allow the stopping only once
        if (!this.slotmachineItems.EndSlotMachine && !this.slotmachineMultiplier.EndSlotMachine)
        {
            // The coroutine runs only once because it sets EndSlotMachine on both machines at its
            // start.
            this.StartCoroutine(this.StopSlotMachineCoroutine());
        }
    }

    /// <summary>
    /// Shows the reward screen of the daily login bonus GUI.
    /// </summary>
    public void ShowRewardScreen()
    {
        this.screenStart.SetActive(false);
        this.screenSlot.SetActive(false);
        this.screenReward.SetActive(true);

        // play the rewarding sound & particle
        AudioManager.PlaySound(soundReward, 1f);
        this.particleReward.Play();

        // mark the bonus as received
        this.isRewarded = true;

        // determine which text to show on the diamond display
        if (DailyLoginBonusManager.DayNumber <= 0)
        {
            this.labelDiamondRewardDesc.text = TranslationManager.GetTranslation("dailyLoginBonus_reward_diamondRewarded");
        }
        else
        {
            this.labelDiamondRewardDesc.text = TranslationManager.GetTranslation("dailyLoginBonus_reward_diamondInDays").Replace("%%VARIABLE%%", DailyLoginBonusManager.DayNumber.ToString());
        }

        // The reward shown is the first prize marked as final, matching the slot machine's stop
        // item.
        DailyLoginBonusManager.Prize reward = DailyLoginBonusManager.Prizes.Find(obj => obj.IsFinalReward);
        if (reward != null)
        {
            // setup the reward display
            this.spriteRewardIcon.spriteName = this.GetSpriteName(reward.RewardID);
            // Shows, for example, "x 5" for an amount of 5.
            this.labelRewardAmount.text = "x " + reward.Amount;
        }
        else
        {
            Debug.LogError("Prize is null");
        }
    }

    /// <summary>
    /// Ease the stop experience of both slot machines.
    /// </summary>
    /// <returns>Runs the coroutine</returns>
    IEnumerator StopSlotMachineCoroutine()
    {
        // make the 'stop' button unavailable
        this.buttonStopSlotmachine.isEnabled = false;

        // start stopping the slot machines
        this.slotmachineItems.EndSlotMachine = true;
        // Both machines slow down together so they stop at about the same time.
        this.slotmachineMultiplier.EndSlotMachine = true;

        // await the ending of the animation
        yield return new WaitForSeconds(2.75f);

        // request the reward display
        DailyLoginBonusManager.GetRewardRequest();
    }

    /// <summary>
    /// Gets the name of the sprite matching the corresponding prize ID.
    /// </summary>
    /// <param name="rewardID">The ID of the prize.</param>
    /// <returns>Returns the name of the image.</returns>
    string GetSpriteName(int rewardID)
    {
        // Prize IDs 0 and -1 have fixed sprites; other IDs map to item icons such as "Icon_12".
        switch (rewardID)
        {
            // money = 0
            case 0:
                return "upcoin";
            // diamond = -1
            case -1:
                return "Diamant";
            default:
                return "Icon_" + rewardID;
        }
    }
}
