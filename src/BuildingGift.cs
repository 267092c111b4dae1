/*
 * Shows a gift on the map, pulsing its selection tween on a loop after a random 0–2 s delay so
 * gifts don't pulse together. It shows the giver's name above it when there is one; Gift must be
 * set before Start runs. The name display is removed with the object.
 */
using UnityEngine;

public class BuildingGift : Building
{
    public SpecialOfferManager.Gift Gift { get; set; }

    private UIObjectInfoDisplay displayGiverName;

    private void Start()
    {
        GetComponent<TweenScale>().delay = Random.value * 2;

        PlayLoopTween();

        if (!string.IsNullOrEmpty(Gift.GiverName))
        {
            displayGiverName = ObjectInfoDisplayManager.CreateNameDisplay(transform);
            displayGiverName.SetMoveAction(new Vector3(0f, 0.9f, 0f), 1f);
            displayGiverName.ChangeText(Gift.GiverName);
        }
    }

    private void OnDestroy()
    {
        if (displayGiverName != null) ObjectInfoDisplayManager.DestroyDisplay(displayGiverName);
    }
}
