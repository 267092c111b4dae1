using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This component handles the activation of MonoBehaviours depending on whether or not the object to which this script was attached is visible.
/// </summary>
public class Culling : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// All the scripts this component handles.
    /// </summary>
    [SerializeField]
    private List<MonoBehaviour> scripsToDeactivate = new List<MonoBehaviour>();
    /// <summary>
    /// All the game objects this component handles.
    /// </summary>
    [SerializeField]
    private List<GameObject> gameObjectsToDeactivate = new List<GameObject>();

    #endregion

    #region MonoBehaviour

    /// <summary>
    /// Unity calls these methods when a camera, including the scene view camera, starts or stops
    /// seeing a renderer on this object. When it becomes visible, every listed script and object is
    /// switched on.
    /// </summary>
    void OnBecameVisible()
    {
        if (scripsToDeactivate != null)
        {
            scripsToDeactivate.ForEach(obj => { if (obj != null) obj.enabled = true; });
        }
        if (gameObjectsToDeactivate != null)
        {
            gameObjectsToDeactivate.ForEach(obj => { if (obj != null) obj.SetActive(true); });
        }
    }

    void OnBecameInvisible()
    {
        if (scripsToDeactivate != null)
        {
            foreach (MonoBehaviour script in scripsToDeactivate)
            {
                // When hiding, missing entries are skipped and only items that are still on are
                // switched off.
                if (script != null && script.enabled)
                {
                    script.enabled = false;
                }
            }
        }
        if (gameObjectsToDeactivate != null)
        {
            foreach (GameObject go in gameObjectsToDeactivate)
            {
                if (go != null && go.activeSelf)
                {
                    go.SetActive(false);
                }
            }
        }
    }

    #endregion
}
