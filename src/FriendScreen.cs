/*
 * Friends screen that shows the tab whose toggle is on and hides the others. It also handles the
 * back button by running the "Back" transition.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendScreen : GUI3DScreen
{
	public static string GUI_ID = "Friend";

	public Button backButton;
	public FriendTab[] tabs;

	protected override void OnAwake ()
	{
		backButton.onClick.AddListener(OnBackButtonClick);

		for(int i=0; i < tabs.Length; ++i)
		{
			tabs[i].toggle.onValueChanged.AddListener(OnTabToggleClicked);
			tabs[i].Init();
		}
	}

	private void OnTabToggleClicked(bool clicked)
	{
		// Events for a toggle turning off are ignored; on a turn-on the loop shows every tab whose
		// toggle is on and hides the rest.
		if(clicked)
		{
			for(int i=0; i < tabs.Length; ++i)
			{
				if(tabs[i].toggle.isOn)
				{
					tabs[i].Show(this);
				}
				else
				{
					tabs[i].Hide();
				}
			}
		}
	}

	protected override void OnGui3DInit ()
	{
		FriendTab currentOnTab = null;
		for(int i=0; i < tabs.Length; ++i)
		{
			if(tabs[i].toggle.isOn)
			{
				currentOnTab = tabs[i];
				break;
			}
		}

		if(currentOnTab == null)
		{
			// With no toggle on, turning the first one on shows that tab through
			// OnTabToggleClicked, so Show is not called here.
			tabs[0].toggle.isOn = true;
		}
		else
		{
			currentOnTab.Show(this);
		}
	}

	private void OnBackButtonClick()
	{
		GUI3DManager.Instance.TransitionManager.ExecuteTransition("Back");
	}
}
