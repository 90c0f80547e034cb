// Stand-in for the EncryptedPlayerPrefs package: keeps the keys through
// UnityEngine.PlayerPrefs under the same names, with no cipher.
using UnityEngine;

public static class EncryptedPlayerPrefs
{
	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static string GetString(string key)
	{
		return PlayerPrefs.GetString(key, string.Empty);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}
}
