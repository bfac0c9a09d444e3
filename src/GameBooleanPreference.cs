using UnityEngine;

public class GameBooleanPreference
{
	private string key;

	private bool defaultValue;

	public bool value
	{
		get
		{
			return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) != 0 : defaultValue;
		}
		set
		{
			// Kept as an int (1 or 0) since PlayerPrefs has no bool type.
			PlayerPrefs.SetInt(key, value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public GameBooleanPreference(string key, bool defaultValue)
	{
		this.key = key;
		this.defaultValue = defaultValue;
	}
}
