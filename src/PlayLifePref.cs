/*
 * Tracks keys as a stored count plus refills earned over time: one key per lifeFillTime seconds
 * since a saved timestamp, up to maximumLife. Readers call GetFullKey for the total, while writers
 * adjust the stored count and move the timestamp so partly earned time is kept or dropped.
 */
using UnityEngine;

public static class PlayLifePref
{
    private static string playLifeKey = "Life";
    private static string playKeyKey = "zo";
    public static int maximumLife = 20;
    public static float lifeFillTime = 300.0f; //giay

    /// <summary>
    /// Counts at or above the maximum, for example from purchases, are returned as they are,
    /// without adding refills.
    /// </summary>
    public static int GetFullKey()
    {
        int key = PlayerPrefs.GetInt(playKeyKey, maximumLife);
        if (key >= maximumLife)
        {
            return key;
        }
        double refills = getLifeDouble();
        key += (int)refills;

        // Once refills reach the maximum, for example 18 stored plus 2.4 elapsed refills, the
        // count is saved as 20 and the timer is reset.
        if (key >= maximumLife)
        {
            setLife(0);
            PlayerPrefs.SetInt(playKeyKey, maximumLife);
            PlayerPrefs.Save();
            return maximumLife;
        }

        return key;
    }

    public static void AddFullKey(int add)
    {
        int last = GetFullKey();
        int finalValue = last + add;
        if (finalValue < 0)
        {
            SetSingleKey(0);
            setLife(0);
            return;
        }

        if (FuncMath.isBeetween(maximumLife, last, finalValue))
        {
            SetSingleKey(finalValue);
            setLife(0);
        }
        else
        {
            SetSingleKey(finalValue);
            // The stored count already absorbs the whole refills through GetFullKey, so only the
            // fraction stays on the timer, for example 0.4 of 2.4.
            setLife(getLifeDouble() % 1);
        }
    }

    public static void SetSingleKey(int key)
    {
        PlayerPrefs.SetInt(playKeyKey, key);
        PlayerPrefs.Save();
    }

    public static double getLifeDouble()
    {
        // Ticks are 100-nanosecond units, so dividing by 10,000,000 gives seconds; a clock set
        // back yields 0.
        double nowTime = System.DateTime.Now.Ticks / 10000000.0;
        double lastTime = getLastTime();

        double numberOfLife = (nowTime - lastTime) / lifeFillTime;
        if (numberOfLife < 0)
        {
            numberOfLife = 0;
        }
        if (numberOfLife > maximumLife)
        {
            return maximumLife;
        }
        return numberOfLife;
    }

    public static void setLife(double numberOfLife)
    {
        double nowTime = System.DateTime.Now.Ticks / 10000000.0;
        // Moves the timestamp back so getLifeDouble returns numberOfLife now; for example, 0.5
        // places it 150 seconds in the past.
        setLastTime(nowTime - numberOfLife * lifeFillTime);
    }

    private static double getLastTime()
    {
        var strTime = PlayerPrefs.GetString(playLifeKey, "");
        double time = 0;
        double.TryParse(strTime, out time);
        return time;
    }

    private static void setLastTime(double time)
    {
        PlayerPrefs.SetString(playLifeKey, time.ToString());
        PlayerPrefs.Save();
    }

    public class PlayLifeInfo
    {
        public int numberOfLife;
        public float leftTime;
    }
}
