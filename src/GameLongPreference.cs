/*
 * Wraps one PlayerPrefs key holding a long as a decimal string, falling back to the default when
 * the key is absent.
 */
using UnityEngine;

public class GameLongPreference
{
	private string key;

	private long defaultValue;

	public long value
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

	public GameLongPreference(string key, long defaultValue = 0L)
	{
		this.key = key;
		this.defaultValue = defaultValue;
	}

	public long getValue()
	{
		if (!PlayerPrefs.HasKey(key))
		{
			return defaultValue;
		}
		return FuncStr.parseLong(PlayerPrefs.GetString(key));
	}

	public void setValue(long value)
	{
		PlayerPrefs.SetString(key, value.ToString());
		// Flushes to disk on every write.
		PlayerPrefs.Save();
	}
}
