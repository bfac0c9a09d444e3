/*
 * A float setting kept in PlayerPrefs under key, reading defaultValue until it is first set.
 */
using UnityEngine;

public class GameFloatPreference
{
	private string key;

	private float defaultValue;

	public float value
	{
		get
		{
			return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetFloat(key) : defaultValue;
		}
		set
		{
			PlayerPrefs.SetFloat(key, value);
			// Writes to disk on every set, not only when the app quits.
			PlayerPrefs.Save();
		}
	}

	public GameFloatPreference(string key, float defaultValue)
	{
		this.key = key;
		this.defaultValue = defaultValue;
	}
}
