using UnityEngine;

public class GameBooleanPreference
{
	private string key;

	private bool defaultValue;

	public bool value
	{
		get
		{
			return getValue();
		}
		set
		{
			setValue(value);
		}
	}

	public GameBooleanPreference(string key, bool defaultValue = false)
	{
		this.key = key;
		this.defaultValue = defaultValue;
	}

	public bool getValue()
	{
		if (!PlayerPrefs.HasKey(key))
		{
			return defaultValue;
		}
		return PlayerPrefs.GetInt(key) != 0;
	}

	public void setValue(bool value)
	{
		// Kept as an int (1 or 0) since PlayerPrefs has no bool type.
		PlayerPrefs.SetInt(key, value ? 1 : 0);
		PlayerPrefs.Save();
	}
}
