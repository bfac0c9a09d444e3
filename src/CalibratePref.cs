/// <summary>
/// Audio offset in seconds: the start audio plays this much earlier. 0 until the player calibrates.
/// </summary>
public static class CalibratePref
{
    private static GameFloatPreference _calibratePreference = new GameFloatPreference("calibrate", 0f);

    public static float Calibrate
    {
        get
        {
            return _calibratePreference.value;
        }
        set
        {
            _calibratePreference.value = value;
        }
    }
}
