using UnityEngine;

/// <summary>
/// A colour sweep over a normalized time 0 to 1: from ColorFrom to ColorTo and back BlinkCount
/// times, ending on ColorTo.
/// </summary>
[System.Serializable]
public class ColorBlinking
{
    public Color ColorFrom = Color.white;
    public Color ColorTo = Color.white;
    public int BlinkCount = 1;

    public Color GetColor(float value)
    {
        // Split into 2*BlinkCount-1 legs: even legs go to ColorTo, odd legs come back.
        float legs = value * (2 * BlinkCount - 1);
        int leg = Mathf.FloorToInt(legs);
        float t = legs - leg;
        return leg % 2 == 0 ? Color.Lerp(ColorFrom, ColorTo, t) : Color.Lerp(ColorTo, ColorFrom, t);
    }
}
