using System.Globalization;

/// <summary>
/// The sound volumes (0..1), kept in the preferences: LoadSettings gives the saved ones to the
/// SoundManager, SaveSettings stores the SoundManager's. A volume never saved keeps the
/// SoundManager's own.
/// </summary>
public class ConfigParams
{
	private const string FX_VOLUME = "FxVolume";
	private const string MUSIC_VOLUME = "MusicVolume";

	private static ConfigParams instance;

	public static ConfigParams Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new ConfigParams();
			}
			return instance;
		}
	}

	public void LoadSettings()
	{
		float volume;
		if (TryGetVolume(FX_VOLUME, out volume))
			MonoBehaviorSingleton<SoundManager>.Instance.FxVolume = volume;
		if (TryGetVolume(MUSIC_VOLUME, out volume))
			MonoBehaviorSingleton<SoundManager>.Instance.MusicVolume = volume;
	}

	public void SaveSettings()
	{
		SetVolume(FX_VOLUME, MonoBehaviorSingleton<SoundManager>.Instance.FxVolume);
		SetVolume(MUSIC_VOLUME, MonoBehaviorSingleton<SoundManager>.Instance.MusicVolume);
		PlayerPrefsWrapper.Save();
	}

	private static bool TryGetVolume(string key, out float volume)
	{
		string text = PlayerPrefsWrapper.GetString(key, null);
		volume = 0;
		return text != null && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out volume);
	}

	private static void SetVolume(string key, float volume)
	{
		PlayerPrefsWrapper.SetString(key, volume.ToString("R", CultureInfo.InvariantCulture));
	}
}
