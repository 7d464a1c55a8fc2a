/*
 * Holds the player's options in one lazily created shared instance and stores them in player
 * preferences under fixed keys. LoadSettings reads every key back and, when no language is stored,
 * picks one from the device language and saves at once. SaveSettings writes every field and then
 * flushes.
 */
using UnityEngine;

public class GameSettings
{
	private const string LANGUAGE_GERMAN = "de-DE";
	private const string LANGUAGE_ENGLISH = "en-US";
	private const string LANGUAGE_SPANISH = "es-ES";
	private const string LANGUAGE_FRENCH = "fr-FR";
	private const string LANGUAGE_JAPANESE = "ja-JP";
	private const string LANGUAGE_RUSSIAN = "ru-RU";

	/// <summary>
	/// Created on the first read of Instance; fields keep their initial values until LoadSettings
	/// runs.
	/// </summary>
	private static GameSettings instance;

	public bool skipAnimations;
	public bool skipCritical;
	public bool skipCinematic;
	public bool disableShake;
	public bool autoBossBattle;
	public string language = LANGUAGE_ENGLISH;
	public SortingHeroesTypes heroesSortingType = SortingHeroesTypes.Quality;

	public static GameSettings Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameSettings();
			}
			return instance;
		}
	}

	public void SaveSettings()
	{
		SetBool("SkipAnimations", skipAnimations);
		SetBool("SkipCritical", skipCritical);
		SetBool("SkipCinematic", skipCinematic);
		SetBool("DisableShake", disableShake);
		SetBool("AutoBossBattle", autoBossBattle);
		PlayerPrefsWrapper.SetString("Language", language);
		PlayerPrefsWrapper.SetInt("HeroesSortingType", (int)heroesSortingType);
		PlayerPrefsWrapper.Save();
	}

	public void LoadSettings()
	{
		skipAnimations = GetBool("SkipAnimations");
		skipCritical = GetBool("SkipCritical");
		skipCinematic = GetBool("SkipCinematic");
		disableShake = GetBool("DisableShake");
		autoBossBattle = GetBool("AutoBossBattle");
		language = PlayerPrefsWrapper.GetString("Language", string.Empty);
		// A missing key yields 1, and the stored integer is cast straight to the enum without a
		// range check.
		heroesSortingType = (SortingHeroesTypes)PlayerPrefsWrapper.GetInt("HeroesSortingType", 1);
		// An absent or empty language means none was ever saved, so it is detected now and written
		// back so that later loads find it.
		if (string.IsNullOrEmpty(language))
		{
			language = GetLanguageFromSystemLanguage();
			SaveSettings();
		}
	}

	private static string GetLanguageFromSystemLanguage()
	{
		switch (Application.systemLanguage)
		{
		case SystemLanguage.English:
			return GameSettings.LANGUAGE_ENGLISH;
		case SystemLanguage.French:
			return GameSettings.LANGUAGE_FRENCH;
		case SystemLanguage.German:
			return GameSettings.LANGUAGE_GERMAN;
		case SystemLanguage.Japanese:
			return GameSettings.LANGUAGE_JAPANESE;
		case SystemLanguage.Russian:
			return GameSettings.LANGUAGE_RUSSIAN;
		case SystemLanguage.Spanish:
			return GameSettings.LANGUAGE_SPANISH;
		default:
			// Every system language besides these six falls back to en-US.
			return GameSettings.LANGUAGE_ENGLISH;
		}
	}
	
	void SetBool(string key, bool value)
	{
		// True is stored as 1, false as 0.
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
	
	bool GetBool(string key)
	{
		int value = PlayerPrefsWrapper.GetInt(key, 0);
		// Absent keys read as 0, which means false; any nonzero value counts as true.
		return value == 0 ? false : true;
	}
}
