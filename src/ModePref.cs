/*
 * Persists the player's Easy/Hard choice in an integer preference keyed "mode", defaulting to
 * Easy, and DanceTree reads it to pick ".e" or ".h" tracks; the preference object is created once
 * on first access.
 */
using UnityEngine;

public static class ModePref
{

    public enum Mode
    {
        Easy, Hard
    }

    static GameIntegerPreference _modePreference;

    public static Mode mode
    {
        get
        {
            return (Mode)ModePreference.value;
        }
        set
        {
            ModePreference.value = (int)value;
        }
    }

    static GameIntegerPreference ModePreference
    {
        get
        {
            if (_modePreference == null)
            {
                _modePreference = new GameIntegerPreference("mode", (int)Mode.Easy);
            }
            return _modePreference;
        }
    }
}
