using UnityEngine;

public class GameStringPreference
{
	private string key;

	private string defaultValue;

	public string value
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

	public GameStringPreference(string key, string defaultValue = null)
	{
		this.key = key;
		this.defaultValue = defaultValue;
	}

	public string getValue()
	{
		if (!PlayerPrefs.HasKey(key))
		{
			return defaultValue;
		}
		return PlayerPrefs.GetString(key);
	}

	public void setValue(string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}
}
