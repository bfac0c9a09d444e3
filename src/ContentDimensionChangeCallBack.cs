using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Raises onChange on the first frame and then whenever this RectTransform's size changes.
/// </summary>
public class ContentDimensionChangeCallBack : MonoBehaviour
{
    public UnityEvent onChange = new UnityEvent();

    private Vector2 size = new Vector2(float.NaN, float.NaN);

    void LateUpdate()
    {
        Vector2 current = GetComponent<RectTransform>().rect.size;
        if (current != size)
        {
            size = current;
            onChange.Invoke();
        }
    }
}
