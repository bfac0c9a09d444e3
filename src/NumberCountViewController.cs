using System;
using UnityEngine;

/// <summary>
/// Holds the count views that share one spot on screen: a view about to show calls OnClearView
/// with itself listed, and every view not listed clears itself.
/// </summary>
public class NumberCountViewController : MonoBehaviour
{
    public Action<MonoBehaviour[]> OnClearView = (MonoBehaviour[] ignores) => { };
}
