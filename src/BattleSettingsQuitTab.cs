/*
 * Handles the quit confirmation in the battle settings. Yes clears the active battle screen and
 * then has GameLogic surrender. No runs the same back transition the settings screen uses to
 * close.
 */
using UnityEngine;
using UnityEngine.UI;

/**
* Quit tab of the battle settings
*/
#pragma warning disable 0618,0219,0618,1685, 1591
public class BattleSettingsQuitTab : BattleSettingsTab
{
	public Button yesButton;

	public Button noButton;

	protected override void OnInit ()
	{
		yesButton.onClick.AddListener (OnQuitButton);
		noButton.onClick.AddListener (OnCloseButton);
	}

	private void OnQuitButton ()
	{
		// This lookup needs a GUI named BattleScreen to be active, and that screen is cleared
		// before Surrender is called.
		BattleScreen battleScreen = MonoBehaviorSingleton<GUI3DManager>.Instance.GetActiveGUI ("BattleScreen").GetComponent<BattleScreen>();
		battleScreen.ClearScreen ();
		MonoBehaviorSingleton<GameLogic>.Instance.Surrender ();
	}

	private void OnCloseButton ()
	{
		// Close this screen
		MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition ("back", null);
	}
}
