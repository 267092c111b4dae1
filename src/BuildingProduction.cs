/*
 * Shows a production building's state. Emission and extra scripts run while any production has
 * time left, a finished particle and display appear once a started production has run out, and a
 * sleep display appears when there are none. Each update runs one frame after the request and
 * ignores requests made in the meantime.
 */
using System.Collections;
using System.Collections.Generic; // Dictionary
using System.Linq; // LINQ Queries

using UnityEngine;

public class BuildingProduction : BuildingMoveable
{
    #region Enums & Structs



    #endregion

    #region Unity Editor

    public List<ParticleSystem> ProductionParticles;
    public List<MonoBehaviour> ProductionScripts;

    [SerializeField]
    private GameObject particleFinished;

    private UIObjectInfoDisplay sleepDisplay;

    #endregion

    #region Events


    #endregion

    #region Properties

    /// <summary>
    /// Starts true, so Production requests are ignored until LateStart clears it.
    /// </summary>
    private bool isChangingState = true;
    private bool isHighlightedForProduction = false;

    #endregion

    #region Methods

    #region Unity Methods

    private void Awake()
    {
        // Effects start off and are switched on only by the production check.
        ProductionParticles.ForEach(obj => obj.enableEmission = false);
        ProductionScripts.ForEach(obj => obj.enabled = false);
    }

    #endregion

    #region Custom Methods

    public override void LateStart()
    {
        isChangingState = false;

        if (!isChangingState)
        {
            StartCoroutine(ChangeProductionState());
        }
    }

    public override void ChangeState(BuildingActionState buildingState)
    {
        if (buildingState == BuildingActionState.Production && !isChangingState)
        {
            StartCoroutine(ChangeProductionState());
        }
    }

    private IEnumerator ChangeProductionState()
    {
        isChangingState = true;

        // Requests arriving during this frame are dropped because the flag is still set.
        yield return null;

        isChangingState = false;

        List<ProductionManager.Production> productions = ProductionManager.Productions.FindAll(obj => obj.BuildingID == data.ID.Value);

        bool hasProduction = productions.Exists(obj => obj.Duration > 0);

        if (ProductionParticles != null)
        {
            ProductionParticles.ForEach(obj => obj.enableEmission = hasProduction);
        }

        if (ProductionScripts != null)
        {
            ProductionScripts.ForEach(obj => obj.enabled = hasProduction);
        }

        // Finished means at least one production with no time left that has a Started value; a
        // production with zero duration but a null Started does not count.
        bool isFinished = productions.Exists(obj => obj.Duration <= 0 && obj.Started != null);
        particleFinished.SetActive(isFinished);
        SetFinishedDisplay(isFinished);

        SetSleepDisplay(productions.Count == 0);
    }

    private void SetSleepDisplay(bool setActive)
    {
        // The sleep display is neither created nor removed while a visited friend ID is set.
        if (GameManager.ActualVisitedFriendID == null)
        {
            if (setActive && sleepDisplay == null)
            {
                sleepDisplay = ObjectInfoDisplayManager.CreateSleepDisplay(transform);
            }
            else if (!setActive && sleepDisplay != null)
            {
                ObjectInfoDisplayManager.DestroyDisplay(sleepDisplay);
            }
        }
    }

    public void HighlightBuildingForProduction()
    {
        // The flag stops repeated calls from growing the models more than once; the reset divides
        // by the same 1.1.
        if (!isHighlightedForProduction)
        {
            isHighlightedForProduction = true;
            Models.ForEach(obj => obj.transform.localScale = obj.transform.localScale * 1.1f);
        }
    }

    public void ResetHighlightForProduction()
    {
        if (isHighlightedForProduction)
        {
            isHighlightedForProduction = false;
            Models.ForEach(obj => obj.transform.localScale = obj.transform.localScale / 1.1f);
        }
    }

    #endregion

    #region Coroutines

    #endregion

    #endregion
}
