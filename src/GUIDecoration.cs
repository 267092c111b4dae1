using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// GUI class for the menu which is showing the possible item drops when collecting a perfomed action. 
/// </summary>
public class GUIDecoration : GUIBase
{
    /// <summary>
    /// The label showing the building name after the collecting.
    /// </summary>
    [SerializeField]
    private UILabel labelName;

    /// <summary>
    /// The label showing the name of the performed action after the collecting.
    /// </summary>
    [SerializeField]
    private UILabel labelDescription;

    /// <summary>
    /// The label showing the cooldown of the completed action.
    /// </summary>
    [SerializeField]
    private UILabel labelTime;

    /// <summary>
    /// The label showing the amount of items a request will reward.
    /// </summary>
    [SerializeField]
    private UILabel labelItemCount;

    /// <summary>
    /// The label showing the amount of building experiences a request will reward.
    /// </summary>
    [SerializeField]
    private UILabel labelExp;

    /// <summary>
    /// The sprite widget dispaying the building image.
    /// </summary>
    [SerializeField]
    private UISprite spriteIcon;

    /// <summary>
    /// The table containing the possible reward types as icon images.
    /// </summary>
    [SerializeField]
    private UITable table;

    /// <summary>
    /// The button to start the collecting action.
    /// </summary>
    [SerializeField]
    private UIButton buttonCollect;

    /// <summary>
    /// The label displaying the refilling progress of the reward.
    /// </summary>
    [SerializeField]
    private UILabel labelRefillableUsage;

    /// <summary>
    /// The button to refill a perfomed action.
    /// </summary>
    [SerializeField]
    private UIButton buttonRefill;

    /// <summary>
    /// The label containing the cost for refilling the reward.
    /// </summary>
    [SerializeField]
    private UILabel labelRefillCost;

    /// <summary>
    /// The prefab of the reward type sprite.
    /// </summary>
    [SerializeField]
    private GUIItemCount decorationItemPercentagePrefab;

    /// <summary>
    /// The list containing all reward type sprites for easily clearing them.
    /// </summary>
    private List<GUIItemCount> scrollViewElements = new List<GUIItemCount>();

    /// <summary>
    /// A timer class to calculate the 1 – second – turnover for updating the display.
    /// </summary>
    private float timer;

    /// <summary>
    /// The decoration currently displayed by the menu.
    /// </summary>
    private DecorationManager.Decoration data
    {
        // Null until Initialize runs; Update skips the display refresh while it is null.
        get;
        set;
    }

    /// <summary>
    /// Initializes the menu.
    /// </summary>
    /// <param name="decoration">The decoration to display a task information.</param>
    /// <param name="decorationType">The type of the decoration.</param>
    /// <param name="building">The building the decoration is from.</param>
    public void Initialize(DecorationManager.Decoration decoration, DecorationManager.DecorationType decorationType, Building building)
    {
        // The menu opens only if decoration, type and building are all present; otherwise it logs
        // and stays closed.
        if (decoration != null)
        {
            if (decorationType != null)
            {
                if (building != null)
                {
                    // save data
                    this.data = decoration;

                    // open the gui menu
                    this.Open();

                    // set the building name
                    this.labelName.text = TranslationManager.GetTranslation(building.Data.Name);

                    // set the building icon
                    this.spriteIcon.spriteName = "Icon_b_" + building.Data.Type;

                    // set the cooldown time
                    this.labelTime.text = TimeAddon.ConvertSecondsToTimeString((int)decoration.Duration, TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false);

                    // set the amount of experience the player gains
                    this.labelExp.text = decorationType.Exp.ToString();

                    // set the amount of items the player gains
                    this.labelItemCount.text = decorationType.Amount.ToString();

                    // check if the decoration can be refilled and set the corresponding title & button
                    if (decoration is DecorationManager.RefillableDecoration)
                    {
                        DecorationManager.RefillableDecoration refillableDecoration = decoration as DecorationManager.RefillableDecoration;

                        this.labelDescription.text = TranslationManager.GetTranslation("popup_decoration_descRefillable");
                        this.labelRefillableUsage.gameObject.SetActive(true);
                        this.labelRefillableUsage.text = TranslationManager.GetTranslation("popup_decoration_refillCycles").Replace("%%VARIABLE%%", refillableDecoration.Cycles + "/" + refillableDecoration.CyclesMax);

                        // check if this decoration has cycles left
                        if (refillableDecoration.Cycles < refillableDecoration.CyclesMax)
                        {
                            // show the collect button
                            this.buttonRefill.gameObject.SetActive(false);
                            this.buttonCollect.gameObject.SetActive(true);
                        }
                        else
                        {
                            // show the refill button
                            this.buttonRefill.gameObject.SetActive(true);
                            this.buttonCollect.gameObject.SetActive(false);
                            // The refill cost is only shown when the refill button is visible.
                            this.labelRefillCost.text = decorationType.RefillMoneyCost.ToString();
                        }
                    }
                    else
                    {
                        this.labelDescription.text = TranslationManager.GetTranslation("popup_decoration_desc");
                        this.labelRefillableUsage.gameObject.SetActive(false);
                        this.buttonRefill.gameObject.SetActive(false);
                        this.buttonCollect.gameObject.SetActive(true);
                    }

                    // show the probability to get rewarded items
                    foreach (DecorationManager.DropChance dropChance in decorationType.DropChances)
                    {
                        // add a display item for every reward type
                        GUIItemCount displayItem = ((GameObject)Instantiate(this.decorationItemPercentagePrefab.gameObject)).GetComponent<GUIItemCount>();
                        displayItem.transform.parent = this.table.transform;
                        displayItem.transform.localScale = Vector3.one;
                        // Chance is shown as-is with a percent sign, for example 25 becomes "25%".
                        displayItem.Initialize("Icon_" + dropChance.ItemID, dropChance.Chance + "%");
                        // Tracked so Close can destroy these; otherwise each opening would add
                        // another set of icons.
                        this.scrollViewElements.Add(displayItem);
                    }
                    // Makes the table lay out the new icons.
                    this.table.repositionNow = true;

                    // update the display once after initialization
                    this.UpdateDisplay();
                }
                else
                {
                    Debug.LogError("Building is null");
                }
            }
            else
            {
                Debug.LogError("DecorationType is null");
            }
        }
        else
        {
            Debug.LogError("Decoration is null");
        }
    }

    /// <summary>
    /// Handles the refill button click.
    /// </summary>
    public void OnClickRefill()
    {
        // refill the decoration
        DecorationManager.RefillDecorationRequest(this.data);
        // Closing right after the request also clears the drop-chance icons.
        this.Close();
    }

    /// <summary>
    /// Handles the collect button click.
    /// </summary>
    public void OnClickCollect()
    {
        // start collecting the decoration items
        DecorationManager.CollectDecorationItemRequest(this.data);
        this.Close();
    }

    public override void Close()
    {
        // clear elements
        this.scrollViewElements.ForEach((obj => Destroy(obj.gameObject)));
        // The list is cleared after destroying its items so it holds no destroyed objects.
        this.scrollViewElements.Clear();

        base.Close();
    }

    void Update()
    {
        // Refresh the elements every 1 - turn - over
        if (this.data != null)
        {
            this.timer += Time.deltaTime;
            // The timer resets to 0, so the display refreshes about once per second.
            if (this.timer >= 1f)
            {
                this.timer = 0f;
                // The countdown label also gets the first refresh in Initialize, so it never waits
                // a second to show.
                this.UpdateDisplay();
            }
        }
    }

    /// <summary>
    /// Updates the display for processing the remaining cooldown time and availability of the collect button.
    /// </summary>
    void UpdateDisplay()
    {
        // The duration is truncated, so 4.9 seconds left shows as 4.
        this.labelTime.text = TimeAddon.ConvertSecondsToTimeString((int)this.data.Duration, TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false);

        // check if the collect button is already activated
        if (this.buttonCollect.gameObject.activeSelf)
        {
            // check if the cooldown is complete and the collect button is available
            bool canCollect = this.data.Duration <= 0d;
            if (this.buttonCollect.isEnabled != canCollect)
            {
                this.buttonCollect.isEnabled = canCollect;
            }
        }
    }
}
