// Stand-in for the NGUI plug-in: widgets that hold their state (nothing is drawn) and tweeners that
// advance in unscaled time, so they run while the game is paused.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour { }

public class UILabel : UIWidget
{
    public string text = string.Empty;
    public NGUIText.Alignment alignment;
}

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }
}

public class UISprite : UIWidget
{
    public float fillAmount = 1f;
}

public class UIProgressBar : UIWidget { }

public class UIInput : MonoBehaviour
{
    public string value = string.Empty;
}

public class EventDelegate
{
    readonly Action callback;
    public EventDelegate(Action callback) { this.callback = callback; }
    public void Execute() { callback(); }
}

/// <summary>Plays from 0 to 1 (forward) or back to 0 over duration seconds, after delay; when a play
/// ends it disables itself and runs onFinished.</summary>
public class UITweener : MonoBehaviour
{
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    /// <summary>Whether the last play was forward (the example shows such tweeners).</summary>
    public bool playedForward { get; private set; }

    float factor;
    float waitLeft;
    int direction;

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    void Play(bool forward)
    {
        enabled = true;
        playedForward = forward;
        direction = forward ? 1 : -1;
        waitLeft = delay;
    }

    void Update()
    {
        if (direction == 0) return;
        if (waitLeft > 0f)
        {
            waitLeft -= Time.unscaledDeltaTime;
            return;
        }
        factor = Mathf.Clamp01(factor + direction * Time.unscaledDeltaTime / duration);
        OnUpdate(factor);
        if (factor == (direction > 0 ? 1f : 0f))
        {
            direction = 0;
            enabled = false;
            foreach (EventDelegate d in onFinished.ToArray()) d.Execute();
        }
    }

    protected virtual void OnUpdate(float factor) { }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }
}

public static class NGUITools
{
    public static T FindInParents<T>(Transform t) where T : Component
    {
        for (; t != null; t = t.parent)
        {
            T c = t.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }
}
