using UnityEngine;

/// <summary>
/// The game's preferences, kept in the engine's PlayerPrefs (one store: values written through
/// PlayerPrefs directly are read back here).
/// </summary>
public static class PlayerPrefsWrapper
{
	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	/// <summary>
	/// The default may be null; a missing key answers it.
	/// </summary>
	public static string GetString(string key, string defaultValue)
	{
		if (!PlayerPrefs.HasKey(key))
			return defaultValue;
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}

	public static void DeleteAll()
	{
		PlayerPrefs.DeleteAll();
	}
}
