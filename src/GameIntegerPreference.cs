using UnityEngine;

public class GameIntegerPreference
{
	private string key;

	private int defaultValue;

	public int value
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

	public GameIntegerPreference(string key, int defaultValue = 0)
	{
		this.key = key;
		this.defaultValue = defaultValue;
	}

	public int getValue()
	{
		if (!PlayerPrefs.HasKey(key))
		{
			return defaultValue;
		}
		return PlayerPrefs.GetInt(key);
	}

	public void setValue(int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}
}
