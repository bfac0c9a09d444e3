using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Coroutines for StartCoroutine, and scene object lookups.
/// </summary>
public static class FuncGO
{
    public static IEnumerator delayCoroutine(Action action, float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    /// <summary>
    /// Unscaled time, so it still runs while Time.timeScale is 0.
    /// </summary>
    public static IEnumerator delayCoroutineRealtime(Action action, float delay = 0)
    {
        yield return new WaitForSecondsRealtime(delay);
        action();
    }

    /// <summary>
    /// Counts frames, not time, so it also moves on while time is frozen.
    /// </summary>
    public static IEnumerator JumpFrame(Action action, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            yield return null;
        }
        action();
    }

    /// <summary>
    /// Runs until the coroutine or its host is stopped.
    /// </summary>
    public static IEnumerator repeatCoroutine(Action action, float delay, float interval)
    {
        yield return new WaitForSeconds(delay);
        while (true)
        {
            action();
            yield return new WaitForSeconds(interval);
        }
    }

    /// <summary>
    /// The active canvas drawn last, the one with the highest sortingOrder.
    /// </summary>
    public static Canvas topCanvas()
    {
        Canvas top = null;
        foreach (Canvas canvas in UnityEngine.Object.FindObjectsOfType<Canvas>())
        {
            if (top == null || canvas.sortingOrder > top.sortingOrder)
            {
                top = canvas;
            }
        }
        return top;
    }
}
