/*
 * Base behaviour for placed buildings. Initialize takes the building data, centres the object on
 * its grid footprint and adds a trigger collider. Action forwards clicks to GameManager while
 * IsEnabled. Subclasses react to ChangeState and override SetFinishedDisplay for their floating
 * button. Also holds the selection tween helpers and a static footprint check against owned
 * extensions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class Building : MonoBehaviour
{
    [SerializeField]
    private float colliderHeight;
    [SerializeField]
    private UITweener tweenSelect;

    protected BuildingManager.BuildingData data;
    public BuildingManager.BuildingData Data
    {
        get { return data; }
    }

    public UIObjectInfoDisplay finishedDisplay;

    private IEnumerator loopTweenCoroutine;

    public EventDelegate ClickEvent { get; set; }

    /// <summary>
    /// Gate for Action: clicks are ignored while this is false.
    /// </summary>
    public bool IsEnabled { get; set; }

    private void Awake()
    {
        IsEnabled = true;
    }

    public virtual void Initialize(BuildingManager.BuildingData buildingData)
    {
        IsEnabled = true;

        gameObject.layer = LayerMask.NameToLayer("Building");
        data = buildingData;
        UpdatePositionIngame();

        // Runs only when the object has no collider. The box covers the footprint; with height
        // 0.8×colliderHeight centred at 0.2×colliderHeight, it spans from -0.2 to 0.6 of
        // colliderHeight. It is a trigger, so it does not collide physically.
        if (collider == null)
        {
            BoxCollider col = gameObject.AddComponent(typeof(BoxCollider)) as BoxCollider;
            col.size = new Vector3(data.Size.x, colliderHeight * 0.8f, data.Size.y);
            col.center = new Vector3(0, colliderHeight * 0.2f, 0);
            col.isTrigger = true;
        }
    }

    public virtual void LateStart()
    {
    }

    public virtual void ChangeState(BuildingActionState buildingState)
    {
    }

    public virtual void Action()
    {
        // The parameterless click path treats the click as over the pin.
        Action(true);
    }
    public virtual void Action(bool overPin)
    {
        if (IsEnabled)
        {
            GameManager.BuildingClick(this, overPin);
            // ClickEvent runs after GameManager's handling, and only when it is set and valid.
            if (ClickEvent != null && ClickEvent.isValid) ClickEvent.Execute();
        }
    }

    public void PlayTween()
    {
        if (tweenSelect)
        {
            tweenSelect.ResetToBeginning();
            tweenSelect.PlayForward();
        }
    }

    public void PlayLoopTween()
    {
        // The null check stops a second call from starting a parallel loop.
        if (tweenSelect && loopTweenCoroutine == null)
        {
            loopTweenCoroutine = PlayLoopTweenCoroutine();
            StartCoroutine(loopTweenCoroutine);
        }
    }

    public void StopLoopTween()
    {
        if (loopTweenCoroutine != null)
        {
            StopCoroutine(loopTweenCoroutine);
            loopTweenCoroutine = null;
        }
    }

    protected void UpdatePositionIngame()
    {
        // The pivot is the footprint's centre: Coords (4,6) with rotated size (2,3) gives (5, y,
        // 7.5). Height is left as it is.
        transform.position = new Vector3(data.Coords.x + data.SizeWithRotation.x * 0.5f, transform.position.y, data.Coords.y + data.SizeWithRotation.y * 0.5f);

        // Rotation counts quarter turns, so 3 becomes 270°.
        transform.eulerAngles = new Vector3(0, data.Rotation * 90, 0);
    }

    /// <summary>
    /// Returns true only when every whole cell of the rectangle pos..pos+size lies in some owned
    /// extension, start inclusive and end exclusive. A zero size skips the loops and returns true.
    /// Fractions are cut off, so pos (1.7,2) with size (2,1) checks cells (1,2) and (2,2).
    /// </summary>
    public static bool IsInArea(Vector2 pos, Vector2 size)
    {
        List<Extension> expansions = ExtensionManager.Extensions.FindAll(obj => obj.Data.Owned);

        for (int x = (int)pos.x; x < (int)pos.x + (int)size.x; x++)
        {
            for (int y = (int)pos.y; y < (int)pos.y + (int)size.y; y++)
            {
                if (!expansions.Exists(obj => x >= obj.Data.StartPos.x && x < obj.Data.EndPos.x && y >= obj.Data.StartPos.y && y < obj.Data.EndPos.y))
                {
                    return false;
                }
            }
        }

        return true;
    }

    protected virtual void SetFinishedDisplay(bool setActive)
    {
        if (setActive)
        {
            if (finishedDisplay == null)
            {
                finishedDisplay = ObjectInfoDisplayManager.CreateProductionFinishedDisplay(transform);

                // The button calls this building's Action by name, so clicking the display acts
                // like clicking the building.
                finishedDisplay.ChangeButtonEvent(new EventDelegate(this, "Action"));

                finishedDisplay.SetMoveAction(new Vector3(0f, 1.25f, 0f), 1f);
            }
        }
        else
        {
            if (finishedDisplay != null)
            {
                // Removing the display plays the selection tween once.
                PlayTween();
                ObjectInfoDisplayManager.DestroyDisplay(finishedDisplay);
            }
        }
    }

    private IEnumerator PlayLoopTweenCoroutine()
    {
        // Replays the tween every 3 seconds until StopLoopTween stops the coroutine.
        while (true)
        {
            PlayTween();
            yield return new WaitForSeconds(3);
        }
    }

    public enum BuildingActionState { Production, Shop, Extend, Task, Truck }
}
