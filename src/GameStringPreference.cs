/*
 * Wraps one PlayerPrefs string: reads give defaultValue until the key is first set, and each write
 * is saved to disk at once.
 */
using UnityEngine;

public class GameStringPreference
{
	private string key;

	private string defaultValue;

	public string value
	{
		get
		{
			return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : defaultValue;
		}
		set
		{
			PlayerPrefs.SetString(key, value);
			PlayerPrefs.Save();
		}
	}

	public GameStringPreference(string key, string defaultValue)
	{
		this.key = key;
		this.defaultValue = defaultValue;
	}
}
