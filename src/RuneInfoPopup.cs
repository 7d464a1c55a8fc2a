/*
 * Panel showing one rune with equip, unequip and powerup buttons. Show stores the rune and the
 * three callbacks supplied by the caller, and each button passes the stored rune to its callback,
 * so the panel itself changes no data. Tapping the blocker closes the panel with the outro
 * transition, and Update calls Refresh whenever the rune's level changes while the panel is
 * active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RuneInfoPopup : MonoBehaviour
{
	public Button blockerButton;
	public GUI3DText[] secondaryStatsText;
	public GUI3DText runeName;
	public GUI3DText runeSetText;
	public Button powerupButton;
	public Button equipButton;
	public Button unequipButton;
	public RuneGUI runeGUI;
	public GUI3DTransition transition;

	private RuneData rune;
	private Action<RuneData> equipCallback;
	private Action<RuneData> unequipCallback;
	private Action<RuneData> powerupCallback;
	private int lastLevel = -1;

	/// <summary>
	/// Buttons are optional on the prefab; missing ones are skipped rather than wired.
	/// </summary>
	public void Awake()
	{
		if (equipButton != null)
		{
			equipButton.onClick.AddListener(OnEquipButton);
		}

		if (unequipButton != null)
		{
			unequipButton.onClick.AddListener(OnUnequipButton);
		}

		if (powerupButton != null)
		{
			powerupButton.onClick.AddListener(OnPowerUpButton);
		}

		if (blockerButton != null)
		{
			blockerButton.onClick.AddListener(OnBlockerButtonClick);
		}
	}

	public void Show(RuneData rune, HeroData hero, Action<RuneData> equipCallback, Action<RuneData> unequipCallback, Action<RuneData> powerupCallback)
	{
		// Activated before the intro transition starts so the transition runs on a visible object.
		gameObject.SetActive(true);
		transition.StartIntroTransition(true);

		this.rune = rune;
		this.equipCallback = equipCallback;
		this.unequipCallback = unequipCallback;
		this.powerupCallback = powerupCallback;

		// Seeded before Refresh so Update only refreshes on later level changes.
		lastLevel = rune.level;

		Refresh();
	}

	public void Hide(bool doTransition = true)
	{
		// Only the path without a transition deactivates the object here.
		if (doTransition)
		{
			transition.StartOutroTransition();
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	public void Update()
	{
		if(lastLevel != rune.level)
		{
			Refresh();
			lastLevel = rune.level;
		}
	}

	public void Refresh()
	{

	}

	void OnBlockerButtonClick()
	{
		Hide();
	}

	void OnPowerUpButton()
	{
		// A callback can be null when the caller does not offer that action; the click is then
		// ignored.
		if (powerupCallback != null)
		{
			powerupCallback(rune);
		}
	}

	void OnEquipButton()
	{
		if (equipCallback != null)
		{
			equipCallback(rune);
		}
	}

	void OnUnequipButton()
	{
		if (unequipCallback != null)
		{
			unequipCallback(rune);
		}
	}
}
