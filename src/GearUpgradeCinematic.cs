/*
 * Plays the full-screen sequence for a rune powerup while the server result is pending.
 * OnPopupInit shows the rune, turns on the waiting object and starts a GUI sound kept in
 * gearLoopChannel. RunePowerupScreen then calls OnWaitingForServerDone with the outcome, which
 * fades that sound and loads the success or failure layout, text and sound. Only after that call
 * does Update accept a key press to close the popup.
 */
using UnityEngine;

public class GearUpgradeCinematic : GUI3DPopup
{
	public GUI3DLayout layout;
	public GUI3DText upgradeResultText;
	public RuneGUI runeGUI;
	public UITextColorTransition tapToContinueText;
	public GameObject shine;
	public GameObject bgBlack;
	public GameObject waitingForServerGO;

	private SoundChannel gearLoopChannel;
	/// <summary>
	/// Stays true from init until the server result arrives, so Update ignores input while the
	/// outcome is unknown.
	/// </summary>
	private bool waiting = true;

	public class Parameters : GUI3DPopupParameters
	{
		public RuneData runeData;

		public Parameters(RuneData rune)
		{
			runeData = rune;
		}
	}

	protected override void OnPopupInit(GUI3DPopupParameters parameters)
	{
		waiting = true;
		Parameters parameterObj = null;

		if (parameters is Parameters)
		{
			parameterObj = (Parameters)parameters;
		}
		else
		{
			Debug.LogWarning("Missing rune data");
			return;
		}

		runeGUI.Init(parameterObj.runeData);
		// Clears the result text so nothing from a previous run shows while waiting.
		upgradeResultText.SetTags(string.Empty);

		waitingForServerGO.SetActive(true);

		gearLoopChannel = SoundManager.Instance.PlayGui(27);
	}

	public void OnWaitingForServerDone(bool succes)
	{
		tapToContinueText.Init();

		waiting = false;
		bgBlack.SetActive(true);

		waitingForServerGO.SetActive(false);
		// The channel is nulled after fading so OnDisable does not fade it a second time.
		gearLoopChannel.FadeOut(0.2f);
		gearLoopChannel = null;

		if (succes)
		{
			shine.SetActive(true);
			layout.LoadFromLayout("UpgradeSuccessful");
			upgradeResultText.SetTags(new GUI3DLocalizationTextProxy("GearUpgradeCinematic", "UpgradeSuccessful"));
			SoundManager.Instance.PlayGui(25);
		}
		else
		{
			layout.LoadFromLayout("UpgradeFail");
			upgradeResultText.SetTags(new GUI3DLocalizationTextProxy("GearUpgradeCinematic", "UpgradeNotSuccessful"));
			SoundManager.Instance.PlayGui(26);
		}
	}

	void Update()
	{
		if (!waiting && Input.anyKeyDown)
		{
			// Lets an active tutorial advance once the player dismisses the result.
			if (TutorialManager.Instance.IsActive)
			{
				TutorialEventDispatcher.Dispatch(TutorialEventType.RuneUpgradeCinematicFinished, string.Empty);
			}

			Close(PopupResult.Cancel, true);
		}
	}

	/// <summary>
	/// Covers the popup being disabled before the server answered, so the sound does not keep
	/// playing.
	/// </summary>
	void OnDisable()
	{
		if (gearLoopChannel != null)
		{
			gearLoopChannel.FadeOut(0.2f);
			gearLoopChannel = null;
		}
	}
}
