public static class FuncMath
{
    /// <summary>
    /// Sign as 1 or -1; zero counts as positive.
    /// </summary>
    public static float laydau(float value)
    {
        return value < 0 ? -1 : 1;
    }

    /// <summary>
    /// Inclusive at both ends, whichever of a and b is larger.
    /// </summary>
    public static bool isBeetween(float value, float a, float b)
    {
        return (a <= value && value <= b) || (b <= value && value <= a);
    }

    public static bool isBeetween(int value, int a, int b)
    {
        return (a <= value && value <= b) || (b <= value && value <= a);
    }

    public static long Max(long a, long b)
    {
        return a > b ? a : b;
    }
}
