using UnityEngine;

/// <summary>
/// Shows on a tile how many extra full turns are made around it before moving on.
/// </summary>
public class TileFreeRotateController : MonoBehaviour
{
    public static int CurrentCode = 1;
    public int RefreshCode;
    public TextMesh text;

    public void UpdateView()
    {
        text.text = "x" + GetComponentInParent<TileController>().FreeRotate;
        text.transform.localPosition = Vector3.zero;
        text.transform.rotation = Quaternion.Euler(0, 0, 0);
    }
}
