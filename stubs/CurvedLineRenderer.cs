// Stand-in for the CurvedLineRenderer plug-in component (not available here): only named by a field in CircleRoundEffect.
using UnityEngine;

public class CurvedLineRenderer : MonoBehaviour
{
}
