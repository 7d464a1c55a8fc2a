/*
 * Binds the battle options tab's toggles and slider to fields on GameSettings.Instance, and saves
 * with SaveSettings after each real change. OnInit adds the listeners before it loads the stored
 * values into the controls, so that loading can fire the handlers. The handlers return early when
 * the new value already equals the stored setting, so loading does not save again. Skip-animations
 * overrides the critical and cinematic toggles: while it is on, both show as checked, a blocker is
 * shown, and their handlers ignore changes. The boss auto-battle slider acts as a two-position
 * switch and picks which of two text objects is visible.
 */
using UnityEngine;
using UnityEngine.UI;

/**
* Battle settings tab
*/
#pragma warning disable 0618,0219,0618,1685, 1591
public class BattleSettingsBattleTab : BattleSettingsTab
{
	public Toggle skipAnimationsToggle;

	public Toggle skipCriticalToggle;



	public Toggle skipCinematicToggle;



	public Toggle disableShakeToggle;



	public GameObject toggleBlocker;

    public GameObject manualText;

    public GameObject autoText;

    public Slider bossAutoBattleSlider;

	protected override void OnInit ()
	{
		skipAnimationsToggle.onValueChanged.AddListener (OnSkipAnimationToggle);
		skipCriticalToggle.onValueChanged.AddListener (OnCriticalToggle);
		skipCinematicToggle.onValueChanged.AddListener (OnCinematicToggle);
		disableShakeToggle.onValueChanged.AddListener (OnShaketoggle);
        bossAutoBattleSlider.onValueChanged.AddListener(OnBossAutoBattleSlide);

		skipAnimationsToggle.isOn = GameSettings.Instance.skipAnimations;
		disableShakeToggle.isOn = GameSettings.Instance.disableShake;

        // The stored bool maps to the slider ends: true becomes 1 and false becomes 0.
        bossAutoBattleSlider.value = (GameSettings.Instance.autoBossBattle ? 1 : 0);

		// The critical and cinematic toggles are not assigned above, so this call is what loads
		// them.
		UpdateAnimationToggles ();
        UpdateAutoBattleText();
	}

	private void OnSkipAnimationToggle (bool toggleValue)
	{
		if (GameSettings.Instance.skipAnimations == toggleValue) {
			return;
		}

		GameSettings.Instance.skipAnimations = toggleValue;
		GameSettings.Instance.SaveSettings ();
		// Setting the dependent toggles here fires OnCriticalToggle and OnCinematicToggle. When
		// skipping was just turned on, those handlers ignore the forced checks. When it was turned
		// off, the toggles are restored to their stored values and the handlers return early
		// because nothing changed.
		UpdateAnimationToggles ();
	}

	private void UpdateAnimationToggles ()
	{
		// Set the blocker active
		toggleBlocker.SetActive (GameSettings.Instance.skipAnimations);

		// Set the toggles according to the current setting
		if (GameSettings.Instance.skipAnimations) {
			// These show as checked without changing skipCritical or skipCinematic, so the
			// player's own choices come back when skipping is turned off.
			skipCriticalToggle.isOn = true;
			skipCinematicToggle.isOn = true;
		} else {
			skipCriticalToggle.isOn = GameSettings.Instance.skipCritical;
			skipCinematicToggle.isOn = GameSettings.Instance.skipCinematic;
		}
	}

	private void OnCriticalToggle (bool toggleValue)
	{
		// Changes made while skipAnimations is on are dropped, including the forced checks from
		// UpdateAnimationToggles, so the stored choice is kept.
		if (GameSettings.Instance.skipAnimations || GameSettings.Instance.skipCritical == toggleValue) {
			return;
		}

		GameSettings.Instance.skipCritical = toggleValue;
		GameSettings.Instance.SaveSettings ();
	}

	private void OnCinematicToggle (bool toggleValue)
	{
		if (GameSettings.Instance.skipAnimations || GameSettings.Instance.skipCinematic == toggleValue) {
			return;
		}

		GameSettings.Instance.skipCinematic = toggleValue;
		GameSettings.Instance.SaveSettings ();
	}

	private void OnShaketoggle (bool toggleValue)
	{
		if (GameSettings.Instance.disableShake == toggleValue) {
			return;
		}

		GameSettings.Instance.disableShake = toggleValue;
		GameSettings.Instance.SaveSettings ();
	}

    private void OnBossAutoBattleSlide (float value)
    {
        // Only the exact ends 0 and 1 count as a match. A value that already agrees with the
        // stored setting returns without saving or redrawing.
        if ((value == 1 && GameSettings.Instance.autoBossBattle) ||
            (value == 0 && !GameSettings.Instance.autoBossBattle))
        {
            return;
        }

        // Any value other than exactly 0 counts as auto. For example, 0.4 passes the check above
        // and sets autoBossBattle to true.
        if (value == 0)
        {
            GameSettings.Instance.autoBossBattle = false;
            GameSettings.Instance.SaveSettings ();
        }
        else
        {
            GameSettings.Instance.autoBossBattle = true;
            GameSettings.Instance.SaveSettings ();
        }

        UpdateAutoBattleText();
    }

    private void UpdateAutoBattleText ()
    {
        // Exactly one of the two labels is visible at a time, chosen from the stored setting
        // rather than from the slider.
        if (GameSettings.Instance.autoBossBattle == true)
        {
            manualText.SetActive(false);
            autoText.SetActive(true);
        }
        else
        {
            manualText.SetActive(true);
            autoText.SetActive(false);
        }
    }
}
