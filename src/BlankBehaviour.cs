using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Empty host for coroutines and per-frame listeners; destroying it stops both.
/// </summary>
public class BlankBehaviour : MonoBehaviour
{
    [System.Serializable]
    public class Events
    {
        public UnityEvent onUpdate = new UnityEvent();
    }

    public Events events = new Events();

    void Update()
    {
        events.onUpdate.Invoke();
    }
}
