using UnityEngine;

/// <summary>
/// Cue marker; it has no behaviour of its own.
/// </summary>
public class SubDanceCueController : MonoBehaviour
{
    void Start()
    {
         
    }

    // Update is called once per frame
    void Update()
    {
         
    }
}
