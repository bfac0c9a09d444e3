/*
 * An int setting kept in PlayerPrefs under key, reading defaultValue until it is first set.
 */
using UnityEngine;

public class GameIntegerPreference
{
	private string key;

	private int defaultValue;

	public int value
	{
		get
		{
			// The HasKey check means a stored 0 reads as 0, not as the default.
			return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) : defaultValue;
		}
		set
		{
			PlayerPrefs.SetInt(key, value);
			PlayerPrefs.Save();
		}
	}

	public GameIntegerPreference(string key, int defaultValue)
	{
		this.key = key;
		this.defaultValue = defaultValue;
	}
}
