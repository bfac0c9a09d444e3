using UnityEngine;

public class GameFloatPreference
{
	private string key;

	private float defaultValue;

	public float value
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

	public GameFloatPreference(string key, float defaultValue = 0f)
	{
		this.key = key;
		this.defaultValue = defaultValue;
	}

	public float getValue()
	{
		if (!PlayerPrefs.HasKey(key))
		{
			return defaultValue;
		}
		return PlayerPrefs.GetFloat(key);
	}

	public void setValue(float value)
	{
		PlayerPrefs.SetFloat(key, value);
		PlayerPrefs.Save();
	}
}
