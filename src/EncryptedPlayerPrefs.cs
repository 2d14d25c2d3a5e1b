using UnityEngine;

/// <summary>
/// PlayerPrefs whose values are kept encrypted with the game's AES key.
/// </summary>
public static class EncryptedPlayerPrefs
{
    public static string GetString(string key, string defaultValue)
    {
        string stored = PlayerPrefs.GetString(key, string.Empty);
        return string.IsNullOrEmpty(stored) ? defaultValue : Utility.AES.AESDecrypt128(stored);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, Utility.AES.AESEncrypt128(value ?? string.Empty));
    }

    // They share the PlayerPrefs store.
    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
