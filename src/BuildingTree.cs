/*
 * Switches a tree between a blossom look and a fruit look, depending on whether its entry in
 * DecorationManager.Decorations has run out of duration. It checks again on LateStart and whenever
 * the state changes to Production. When the tree is finished, it turns on a particle effect and a
 * floating finished display whose button calls "Action". When it is not finished, it turns the
 * particle off and plays a tween before removing that display.
 */
using UnityEngine;

public class BuildingTree : BuildingMoveable
{
    [SerializeField]
    private MeshRenderer meshRenderer;
    [SerializeField]
    private Material materialFruit;
    [SerializeField]
    private Material materialBlossom;
    [SerializeField]
    private GameObject particleFinished;

    public override void LateStart()
    {
        ChangeAppearance();
    }

    public override void ChangeState(BuildingActionState buildingState)
    {
        switch (buildingState)
        {
            case BuildingActionState.Production:
                ChangeAppearance();
                return;
        }
    }

    private void ChangeAppearance()
    {
        // Matches on this building's data ID; if no decoration matches, the tree keeps the blossom
        // look.
        DecorationManager.Decoration decoration = DecorationManager.Decorations.Find((DecorationManager.Decoration obj) => data.ID == obj.BuildingID);

        // A Duration of zero or below counts as finished, so Duration 0 gives fruit while Duration
        // 1 keeps blossom.
        if (decoration != null && decoration.Duration <= 0)
        {
            particleFinished.SetActive(true);
            meshRenderer.sharedMaterial = materialFruit;

            // While a friend's farm is being visited, only the material and particle change, and
            // the display is left alone.
            if (!GameManager.ActualVisitedFriendID.HasValue)
                SetFinishedDisplay(true);
            return;
        }

        particleFinished.SetActive(false);
        meshRenderer.sharedMaterial = materialBlossom;

        if (!GameManager.ActualVisitedFriendID.HasValue)
            SetFinishedDisplay(false);
    }

    protected override void SetFinishedDisplay(bool setActive)
    {
        if (setActive)
        {
            // The display is created once, and later calls reuse it while it exists.
            if (finishedDisplay == null)
            {
                finishedDisplay = ObjectInfoDisplayManager.CreateTreeFinishedDisplay(transform);
                finishedDisplay.ChangeButtonEvent(new EventDelegate(this, "Action"));
                finishedDisplay.SetMoveAction(new Vector3(0, 1.25f, 0), 1, false);
            }
        }
        else if (finishedDisplay != null)
        {
            // The tween plays only when an existing display is being removed.
            PlayTween();
            ObjectInfoDisplayManager.DestroyDisplay(finishedDisplay);
        }
    }
}
