/*
 * Tile component with an empty Start; it adds no behaviour.
 */
using UnityEngine;

public class BPMSimulationTileController : MonoBehaviour
{
    void Start()
    {

    }
}
