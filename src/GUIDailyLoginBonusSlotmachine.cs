using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// GUI class for the slot machine item of the daily login bonus feature.
/// </summary>
public class GUIDailyLoginBonusSlotmachine : MonoBehaviour
{
    /// <summary>
    /// Defines the speed for turning the images/labels.
    /// </summary>
    public float TurnSpeed;

    /// <summary>
    /// Defines the space between each image/label to turn.
    /// </summary>
    public float ElementDistance;

    /// <summary>
    /// When set to <c>true</c> the slot machine will decelerate until the last element is focused.
    /// </summary>
    public bool EndSlotMachine;

    /// <summary>
    /// The tween animation to play when the slot machine stopped at the final element.
    /// </summary>
    [SerializeField]
    private UITweener tweenFinished;

    /// <summary>
    /// The sound to play when the slot machine finished.
    /// </summary>
    [SerializeField]
    private AudioClip soundFinished;

    /// <summary>
    /// The list of all widget containing a sprite or label to turn in the slot machine GUI.
    /// </summary>
    private List<UIWidget> slotElements;

    /// <summary>
    /// The index of the widget containing the final value when stopping the machine.
    /// </summary>
    private int slotElementsFinalRewardIndex;

    /// <summary>
    /// Stores the current degree value since the start of turning.
    /// </summary>
    private float turnDegreeTimer;

    /// <summary>
    /// Defines the degree distance between the widgets.
    /// </summary>
    private float degreeDistance;

    /// <summary>
    /// The multiplier to modify the actual turning value between start point and end point to determine the speed.
    /// </summary>
    private float turnSpeedModifier;

    /// <summary>
    /// Hidden until Initialize so no empty or stale elements appear.
    /// </summary>
    void Awake()
    {
        // deactivate the element to avoid immediately displaying images
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Initialize the daily login bonus slot machine.
    /// </summary>
    /// <param name="slotElements">A list with images or labels to turn in the slot machine.</param>
    /// <param name="slotElementsFinalRewardIndex">The index of the widget containing the final value.</param>
    public void Initialize(List<UIWidget> slotElements, int slotElementsFinalRewardIndex)
    {
        // save variables
        this.slotElements = slotElements;
        this.slotElementsFinalRewardIndex = slotElementsFinalRewardIndex;

        // Elements are evenly spaced on a circle; with 8 elements each is 45 degrees apart.
        this.degreeDistance = 360f / slotElements.Count;

        // Cleared on each initialization so a reopened machine spins again.
        this.EndSlotMachine = false;

        // activate the element for displaying images
        this.gameObject.SetActive(true);
        // The finish effect is hidden until the machine stops.
        this.tweenFinished.gameObject.SetActive(false);
    }

    void Update()
    {
        if (this.EndSlotMachine)
        {
            // determine the stop degree value to get the final widget
            float slotElementsFinalRewardDegree = this.degreeDistance * this.slotElementsFinalRewardIndex;

            // calculate the delta value of the current widget and final degree to determine it's position
            float finalMountDifference = Mathf.DeltaAngle(slotElementsFinalRewardDegree, this.turnDegreeTimer);

            // The speed only changes while the final element is still ahead; otherwise the last
            // speed is kept.
            if (finalMountDifference < 0f)
            {
                // calculate the turn speed to make the final widget centered again
                this.turnSpeedModifier = Mathf.Min(finalMountDifference * -5f / TurnSpeed, 0.75f);

                // check if the speed is below the threshold, freeze the slot machine and show the final value
                if (this.turnSpeedModifier < 0.025f)
                {
                    // Below 2.5% speed the machine stops fully and plays the finish tween and
                    // sound once.
                    this.turnSpeedModifier = 0f;
                    if (!this.tweenFinished.gameObject.activeSelf)
                    {
                        this.tweenFinished.gameObject.SetActive(true);
                        this.tweenFinished.ResetToBeginning();
                        this.tweenFinished.PlayForward();
                        AudioManager.PlaySound(soundFinished, 0.25f);
                    }
                }
            }
        }
        else
        {
            // full speed
            this.turnSpeedModifier = 1f;
        }

        // calculate degree
        this.turnDegreeTimer += Time.deltaTime * (this.TurnSpeed * this.turnSpeedModifier);

        // go through all elements
        for (int i = 0; i < this.slotElements.Count; i++)
        {
            // calculate current degree of the element
            float radialAngle = this.degreeDistance * i;

            // calculate delta value
            float deltaRadialAngle = Mathf.DeltaAngle(radialAngle, this.turnDegreeTimer);

            // determine the local position
            float yPosition = deltaRadialAngle / this.degreeDistance * ElementDistance;
            // Elements move only on Y; the effect is a vertical scrolling column.
            this.slotElements[i].transform.localPosition = new Vector3(0f, -yPosition);
        }
    }
}
