using UnityEngine;

/// <summary>
/// One bar of the song select spectrum; its height is the value.
/// </summary>
public class SelectSongSpectrumLineController : MonoBehaviour
{
    private RectTransform _rectTransform;
    public RectTransform rectTransform
    {
        get
        {
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }
            return _rectTransform;
        }
    }

    public void SetValue(float value)
    {
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, value);
    }
}
