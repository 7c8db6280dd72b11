/// <summary>
/// Ключ для шифрования с помощью AES
/// </summary>
public static class AesKey
{
    /// <summary>
    /// Ключ для шифрования
    /// </summary>
    public static byte[] keyPlayerPrefs = System.Text.Encoding.UTF8.GetBytes("YOUR_AES_KEY_16B");
}

/// <summary>
/// Ключи для обращения к playerPrefs
/// </summary>
public static class KeyPlayerPrefabs
{
    /// <summary>
    /// Ключ для сохранения ответов на задачи оффлайн
    /// </summary>
    public static string accountLocalCash = "DefferedSolves";
}
