using System;
using System.Text;

/// <summary>
/// Save-data encoding: each UTF-8 byte XOR the key's bytes in turn, then Base64.
/// </summary>
public static class EncryptString
{
    private static byte[] key = Encoding.UTF8.GetBytes("DanceTree");

    public static string Encrypt(string text)
    {
        return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(text)));
    }

    public static string Decrypt(string text)
    {
        return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(text)));
    }

    private static byte[] Xor(byte[] data)
    {
        for (int i = 0; i < data.Length; i++)
        {
            data[i] ^= key[i % key.Length];
        }
        return data;
    }
}
