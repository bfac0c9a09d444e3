using System;
using UnityEngine;

/// <summary>
/// Moves a value from fromTo.x to fromTo.y over duration seconds, calling onValue every frame,
/// then calls onFinish and removes itself. Destroying it stops it without onFinish.
/// </summary>
public class TweenAction : MonoBehaviour
{
    /// <summary>
    /// Applies the value at a normalized time, 0 to 1; action(0) shows the start value at once.
    /// </summary>
    public Action<float> action;
    public Action onFinish;

    private float duration;
    private float time;
    private bool unscaled;
    private bool paused;

    public static TweenAction addTweenAction(GameObject host, Action<float> onValue, Vector2 fromTo, float duration, AnimationCurve curve = null)
    {
        TweenAction tween = host.AddComponent<TweenAction>();
        tween.duration = duration;
        tween.action = (t) =>
        {
            onValue(Mathf.LerpUnclamped(fromTo.x, fromTo.y, curve == null ? t : curve.Evaluate(t)));
        };
        return tween;
    }

    /// <summary>
    /// True runs on unscaled time, so it keeps going while Time.timeScale is 0.
    /// </summary>
    public TweenAction ignoreTimeScale(bool ignore)
    {
        unscaled = ignore;
        return this;
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    void Update()
    {
        if (paused)
            return;

        time += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        // A zero duration jumps to the end value on the first frame.
        float t = duration > 0 ? Mathf.Clamp01(time / duration) : 1;
        action(t);
        if (t >= 1)
        {
            Destroy(this);
            if (onFinish != null)
                onFinish();
        }
    }
}
