/*
 * Keeps a coin balance in PlayerPrefs as an encrypted string. Adding decrypts the current balance,
 * adds the amount and writes the result back encrypted, and a missing key reads as 0.
 */
using UnityEngine;

public static class CoinPref
{
    private static string coinKey = "abcd";

    public static void addCoin(long number)
    {
        PlayerPrefs.SetString(coinKey, EncryptString.Encrypt(FuncMath.Max(0L, getCoin() + number).ToString()));
        PlayerPrefs.Save();
    }

    public static long getCoin()
    {
        return PlayerPrefs.HasKey(coinKey) ? FuncStr.parseLong(EncryptString.Decrypt(PlayerPrefs.GetString(coinKey))) : 0;
    }
}
