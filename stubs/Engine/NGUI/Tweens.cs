// Stand-ins for NGUI's tweens: UITweener and TweenPosition, TweenScale, TweenAlpha, TweenColor,
// TweenTransform. An enabled tween runs on the simulated clock (Time.deltaTime, each Update): it waits
// `delay` seconds, moves its factor linearly over `duration` seconds (forward 0 to 1, reverse 1 to 0),
// applies it, and when it gets to the end disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    private float factor;
    private float direction = 1f;
    private bool started;
    private float delayLeft;

    /// <summary>
    /// How far the tween has got: 0 at its start (from), 1 at its end (to).
    /// </summary>
    public float tweenFactor
    {
        get { return factor; }
    }

    public void PlayForward()
    {
        direction = 1f;
        enabled = true;
    }

    public void PlayReverse()
    {
        direction = -1f;
        enabled = true;
    }

    /// <summary>
    /// Plays back the way it came: reverse once it has moved forward, forward otherwise.
    /// </summary>
    public void Toggle()
    {
        direction = factor > 0f ? -direction : 1f;
        enabled = true;
    }

    /// <summary>
    /// Goes back to the start of the current direction (and waits the delay again).
    /// </summary>
    public void ResetToBeginning()
    {
        started = false;
        factor = direction < 0f ? 1f : 0f;
        OnUpdate(factor);
    }

    public void AddOnFinished(EventDelegate del)
    {
        EventDelegate.Add(onFinished, del);
    }

    /// <summary>
    /// Applies the factor (0 = start, 1 = end) to what the tween drives.
    /// </summary>
    protected abstract void OnUpdate(float factor);

    protected void Update()
    {
        if (!started)
        {
            started = true;
            delayLeft = delay;
        }
        if (delayLeft > 0f)
        {
            delayLeft -= Time.deltaTime;
            return;
        }
        factor += duration > 0f ? direction * Time.deltaTime / duration : direction;
        if (direction > 0f ? factor >= 1f : factor <= 0f)
        {
            factor = Mathf.Clamp01(factor);
            OnUpdate(factor);
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
        else
        {
            OnUpdate(factor);
        }
    }

    protected void OnDisable()
    {
        started = false;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = from + (to - from) * factor;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor)
    {
        transform.localScale = from + (to - from) * factor;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.alpha = from + (to - from) * factor;
        }
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.color = Color.Lerp(from, to, factor);
        }
    }
}

/// <summary>
/// Moves the object from one transform's position to another's; without a `from` it starts where it was.
/// </summary>
public class TweenTransform : UITweener
{
    public Transform from;
    public Transform to;
    private Vector3 startPosition;
    private bool hasStart;

    protected override void OnUpdate(float factor)
    {
        if (to == null)
        {
            return;
        }
        if (!hasStart)
        {
            startPosition = transform.position;
            hasStart = true;
        }
        Vector3 start = from != null ? from.position : startPosition;
        transform.position = start + (to.position - start) * factor;
    }
}
