/*
 * Marks the main building as enabled and publishes it through the static Instance as soon as it
 * awakes. It also holds scene references to path points and an animator for other code to read.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingMain : Building
{
    #region Enums & Structs



    #endregion

    #region Unity Editor



    #endregion

    #region Events

    public static BuildingMain Instance;

    #endregion

    #region Properties

    public Transform PathStart;
    public Transform PathEntry1;
    public Transform PathEntry2;
    public Transform PathExit1;
    public Transform PathExit2;
    public List<Transform> PathRandomPoints;

    public Animator Animator;

    #endregion

    #region Methods

    #region Unity Methods

    private void Awake()
    {
        IsEnabled = true;
        Instance = this;
    }

    #endregion

    #region Custom Methods

    /// <summary>
    /// Stores the data directly, without calling the base Initialize.
    /// </summary>
    public override void Initialize(BuildingManager.BuildingData buildingData)
    {
        IsEnabled = true;
        data = buildingData;
    }

    #endregion

    #region Coroutines



    #endregion

    #endregion
}
