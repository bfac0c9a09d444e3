/*
 * Stores a clap on/off flag in PlayerPrefs. On start and after each change, it fires one of two
 * UnityEvents so the scene can show the matching button state.
 */
using UnityEngine;
using UnityEngine.Events;

public class ClapSoundButtonController : MonoBehaviour
{
    public UnityEvent buttonOn;
    public UnityEvent buttonOff;
	void Start ()
    {
        UpdateValue();
	}
	
	public void setButtonOn(bool on)
    {
        ClapSoundPref.setClapOn(on);

        UpdateValue();
	}

    public void UpdateValue()
    {
        if (ClapSoundPref.isClapOn())
        {
            buttonOn.Invoke();
        }
        else
        {
            buttonOff.Invoke();
        }
    }
}

public static class ClapSoundPref
{
    private static string clapKey = "clap";

    public static void setClapOn(bool on)
    {
        PlayerPrefs.SetInt(clapKey, on ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool isClapOn()
    {
        // With no stored key, the default of 1 makes clap count as on.
        return PlayerPrefs.GetInt(clapKey, 1) == 1;
    }
}
