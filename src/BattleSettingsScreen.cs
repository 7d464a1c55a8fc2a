using UnityEngine;
using UnityEngine.UI;
using Datatables;


/**
* GUI3D controller for the battle settings screen that is used to set
* the battle settings
* This screen contains a GUI for the sounds
*/
#pragma warning disable 0618,0219,0618,1685, 1591
public class BattleSettingsScreen : GUI3DScreen
{
	public Button closeButton;

	/// <summary>
	/// Each tab's toggle is expected to belong to one group, so only one is on when a tab is
	/// clicked.
	/// </summary>
	public BattleSettingsTab[] tabs;

	protected override void OnAwake ()
	{
		closeButton.onClick.AddListener (OnCloseButton);

		// Register
		for (int i = 0; i < tabs.Length; i++) {
			tabs [i].toggle.onValueChanged.AddListener (OnTabToggleClicked);
			tabs [i].Init (this);
		}
	}

	private void OnTabToggleClicked (bool clicked)
	{
		// Toggles also fire with false when switched off; only the true call redraws, so each
		// switch shows and hides tabs once.
		if (clicked) { // Search for the enabled view and display it
			for (int i = 0; i < tabs.Length; i++) {
				if (tabs [i].toggle.isOn) {
					tabs [i].Show ();
				} else {
					tabs [i].Hide ();
				}
			}
		}
	}

	protected override void OnGui3DInit ()
	{
		// Assumes at least one tab; the explicit call still shows the tab when the first toggle
		// was already on and raised no event.
		tabs [0].toggle.isOn = true;
		OnTabToggleClicked (true);
	}

	private void OnCloseButton ()
	{
		// Close this screen
		MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition ("back", null);
	}
}
