/*
 * Gives each storage building an info display anchored at its transform, and registers it as the
 * static Silo or Shelter depending on IsSilo.
 */
using System.Collections.Generic; // Dictionary
 
using UnityEngine;

public class BuildingStorage : BuildingMoveable
{
    #region Enums & Structs



    #endregion

    #region Unity Editor

    [SerializeField]
    private UIObjectInfoDisplay interfacePositionInfoDisplayPrefab;

    public bool IsSilo = false;

    #endregion

    #region Events



    #endregion

    #region Properties

    public UIObjectInfoDisplay InterfacePositionInfoDisplay { get; private set; }

    public static BuildingStorage Silo { get; private set; }
    public static BuildingStorage Shelter { get; private set; }

    #endregion

    #region Methods

    #region Unity Methods

    private void Awake()
    {
        InterfacePositionInfoDisplay = UIObjectInfoDisplay.CreateNewInfoDisplay(interfacePositionInfoDisplayPrefab, transform);

        // Every storage not flagged as a silo counts as the shelter, and a later Awake of the same
        // kind replaces the earlier reference.
        if (IsSilo)
        {
            Silo = this;
        }
        else
        {
            Shelter = this;
        }
    }

    #endregion

    #region Custom Methods

    #endregion

    #region Coroutines



    #endregion

    #endregion
}
