/*
 * Wraps Unity's PlayerPrefs so that both the key and the value are turned into UTF-8 bytes,
 * encrypted with AesCrypt and base64-encoded before they are stored. GetString reverses these
 * steps on read. Numbers are stored as invariant-culture strings, so they parse back to the same
 * value on a device with any locale.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// PlayerPrefs с шифрованием: ключ и значение хранятся зашифрованными AES (AesKey.keyPlayerPrefs)
/// в base64, так что в хранилище настроек нет открытого текста.
/// </summary>
public static class SPlayerPrefs
{
    private static readonly AesCrypt aes = new AesCrypt(AesKey.keyPlayerPrefs);

    public static void SetInt(string key, int value)
    {
        SetString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static void SetFloat(string key, float value)
    {
        // The "R" round-trip format keeps every digit that matters, so GetFloat returns exactly
        // the float that was written.
        SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(Encrypt(key), Encrypt(value));
    }

    public static int GetInt(string key, int defaultValue)
    {
        string value = GetString(key, null);
        // A missing key returns the default. A stored value is parsed with the invariant culture,
        // which matches SetInt.
        return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
    }

    public static float GetFloat(string key, float defaultValue)
    {
        string value = GetString(key, null);
        return value == null ? defaultValue : float.Parse(value, CultureInfo.InvariantCulture);
    }

    public static string GetString(string key, string defaultValue)
    {
        // Stored keys are compared as encrypted text. Lookup therefore needs Encrypt to turn the
        // same key into the same output every time.
        string cryptKey = Encrypt(key);
        if (!PlayerPrefs.HasKey(cryptKey))
            return defaultValue;
        return Decrypt(PlayerPrefs.GetString(cryptKey));
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    public static void DeleteAll()
    {
        // This clears every PlayerPrefs entry, including entries not written through this class.
        PlayerPrefs.DeleteAll();
    }

    private static string Encrypt(string text)
    {
        return Convert.ToBase64String(aes.Encrypt(Encoding.UTF8.GetBytes(text)));
    }

    private static string Decrypt(string text)
    {
        return Encoding.UTF8.GetString(aes.Decrypt(Convert.FromBase64String(text)));
    }
}
