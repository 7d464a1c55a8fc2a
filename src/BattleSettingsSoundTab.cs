/*
 * Connects the effects and music volume sliders to the SoundManager volumes. Each slider change
 * writes the volume and saves through ConfigParams. The mute buttons work only by moving the
 * sliders, so muting goes through the same write and save path. Update shows each muted icon when
 * its volume is exactly 0.
 */
using UnityEngine;
using UnityEngine.UI;

/**
* Sound tab of the battle settings
*/
#pragma warning disable 0618,0219,0618,1685, 1591
public class BattleSettingsSoundTab : BattleSettingsTab
{
	public Slider fxVolumeSlider;

	public Slider musicVolumeSlider;

	public Button muteFxButton;

	public Button muteMusicButton;

	public GameObject mutedFxImage;

	public GameObject mutedMusicImage;

	protected override void OnInit ()
	{
		muteFxButton.onClick.AddListener (OnFxMuteButton);
		muteMusicButton.onClick.AddListener (OnMusicMuteButton);
		fxVolumeSlider.onValueChanged.AddListener (OnFxVolumeChange);
		musicVolumeSlider.onValueChanged.AddListener (OnMusicVolumeChange);

		// The listeners are already added, so if these values differ from the slider's current
		// value, the change handlers fire and save.
		fxVolumeSlider.value = MonoBehaviorSingleton<SoundManager>.Instance.FxVolume;
		musicVolumeSlider.value = MonoBehaviorSingleton<SoundManager>.Instance.MusicVolume;

		Update ();
	}

	private void OnFxMuteButton ()
	{
		// Switches between silence and a fixed 0.5, not a remembered level: any nonzero volume
		// goes to 0, and 0 goes to 0.5.
		if (MonoBehaviorSingleton<SoundManager>.Instance.FxVolume != 0) {
			fxVolumeSlider.value = 0;
		} else {
			fxVolumeSlider.value = 0.5f;
		}
	}

	private void OnMusicMuteButton ()
	{
		if (MonoBehaviorSingleton<SoundManager>.Instance.MusicVolume != 0) {
			musicVolumeSlider.value = 0;
		} else {
			musicVolumeSlider.value = 0.5f;
		}
	}

	private void OnFxVolumeChange (float volume)
	{
		// This runs for every slider movement, so a drag saves many times.
		MonoBehaviorSingleton<SoundManager>.Instance.FxVolume = volume;
		ConfigParams.Instance.SaveSettings ();
	}

	private void OnMusicVolumeChange (float volume)
	{
		MonoBehaviorSingleton<SoundManager>.Instance.MusicVolume = volume;
		ConfigParams.Instance.SaveSettings ();
	}

	private void Update ()
	{
		// The comparison is to exactly 0, so a very low nonzero volume shows as unmuted.
		mutedFxImage.SetActive (MonoBehaviorSingleton<SoundManager>.Instance.FxVolume == 0);
		mutedMusicImage.SetActive (MonoBehaviorSingleton<SoundManager>.Instance.MusicVolume == 0);
	}
}
