using System.Globalization;
using UnityEngine;

public static class FuncStr
{
    /// <summary>
    /// "RRGGBB" hex without the leading #, e.g. "ee4c4c"; alpha is 1.
    /// </summary>
    public static Color parseColor(string hex)
    {
        int rgb = int.Parse(hex, NumberStyles.HexNumber);
        return new Color(((rgb >> 16) & 0xff) / 255f, ((rgb >> 8) & 0xff) / 255f, (rgb & 0xff) / 255f, 1f);
    }

    /// <summary>
    /// Text that is not a number reads as 0.
    /// </summary>
    public static int parseInt(string text)
    {
        int value;
        int.TryParse(text, out value);
        return value;
    }

    public static long parseLong(string text)
    {
        long value;
        long.TryParse(text, out value);
        return value;
    }
}
