/*
 * Guild screen that picks a toggle layout and a starting tab from the player's guild state, and
 * switches tabs when toggles change. UpdateLayout runs on init and again from each guild event
 * method, so joining, leaving, sending a request or the request expiring all rebuild the view. The
 * TAB_ constants are positions in the tabs array.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildScreen : GUI3DScreen
{
	public Button backButton;

	public GUI3DLayout	tabsToggleGroupLayout;
	public GuildScreenTab[] tabs;
	public GameObject waitingBlocker;	
	 
	public const string SCREEN_ID = "GuildScreen";
	private const string LAYOUT_CREATE_OR_JOIN = "CreateOrJoin";
	private const string LAYOUT_WAITING_JOIN_REQUEST = "WaitingJoinRequest";
	private const string LAYOUT_VIEW_NORMAL = "ViewNormal";
	private const string LAYOUT_VIEW_ADMIN = "ViewAdmin";

	public const int TAB_GUILD_INDEX = 0;
	public const int TAB_CREATE_OR_EDIT_INDEX = 1 ;
	public const int TAB_JOIN_INDEX = 2 ;
	public const int TAB_LEADERBOARD_INDEX = 3 ;
	public const int TAB_MEMBERS_INDEX = 4 ;
	public const int TAB_REQUESTS_INDEX = 5 ;
	public const int TAB_PENDING_JOIN_REQUEST_INDEX = 6 ;

	protected override void OnAwake()
	{
		backButton.onClick.AddListener(OnBackButtonClick);

		for(int i = 0; i < tabs.Length; i++)
		{
			tabs[i].Init(this);
		}

		// Toggles are turned off before the listener is added, so this reset does not trigger any
		// tab switching.
		for (int i = 0; i < tabs.Length; i++) 
		{
			tabs[i].toggle.isOn = false;
			tabs[i].toggle.onValueChanged.AddListener(OnTabToggleClicked);
		}
	}

	void OnTabToggleClicked(bool clicked)
	{ 	// Forces refresh tabs when toggle has been pressed.
		// ToggleGroup calls the method twice 
		// (disable the previous tab toggle and then enable the new one),
		// so we can force the tab change with one single call.
		// https://community.unity.com/unity-ui-72/toggle-group-has-two-active-toggles-when-switching-between-toggl-425897
		// and https://forum.unity.com/threads/toggle-group-has-two-active-toggles-when-switching-between-togglers.440262/

		if (clicked)
		{
			for (int i = 0; i < tabs.Length; i++)
			{
				// A toggle hidden by the current layout does not count, even if it is on.
				if (tabs[i].toggle.gameObject.activeSelf && tabs[i].toggle.isOn)
				{
					tabs[i].Show();
				}
				else
				{
					tabs[i].Hide();
				}
			}
		}
	}

	protected override void OnGui3DInit()
	{
		UpdateLayout();	
	}


	private void UpdateLayout()
	{
		int tabIndex = -1;
		if (GameData.Instance.PlayerData.GuildData == null)
		{
			// Without a guild, an unexpired pending join request gives the waiting layout, and
			// anything else gives create-or-join. Inside a guild, admins and owners get the admin
			// layout, and both guild layouts open on the guild tab.
			if (GameData.Instance.PlayerData.PendingJoinGuildRequest != null 
				&& !GameData.Instance.PlayerData.PendingJoinGuildRequest.IsExpired(GameServer.Instance.GetServerTimeNow()))
			{

				tabsToggleGroupLayout.LoadFromLayout(LAYOUT_WAITING_JOIN_REQUEST);
				tabIndex = TAB_PENDING_JOIN_REQUEST_INDEX;
			}
			else 
			{
				tabsToggleGroupLayout.LoadFromLayout(LAYOUT_CREATE_OR_JOIN);
				tabIndex = TAB_CREATE_OR_EDIT_INDEX;
			}
		}
		else if (GameData.Instance.PlayerData.GuildData.IsAdminOrOwner(GameData.Instance.PlayerData.PlayerId))
		{
			tabsToggleGroupLayout.LoadFromLayout( LAYOUT_VIEW_ADMIN );
			tabIndex = TAB_GUILD_INDEX;
		}
		else
		{
			tabsToggleGroupLayout.LoadFromLayout( LAYOUT_VIEW_NORMAL );
			tabIndex = TAB_GUILD_INDEX;
		}
		ShowTab( tabIndex );
	}

	protected override void OnGui3DRefresh()
	{
	}

	private void OnBackButtonClick()
	{
		GUI3DManager.Instance.TransitionManager.ExecuteTransition("Back");
	}

	/// <summary>
	/// Toggles are set before the tabs are shown directly. Turning one on can already fire
	/// OnTabToggleClicked, and the repeated Show or Hide then does nothing because each tab tracks
	/// whether it is visible.
	/// </summary>
	public void ShowTab(int tabIndex)
	{
		for (int i = 0; i < tabs.Length; i++)
		{
			tabs[i].toggle.isOn = tabIndex == i;
		}
		for (int i = 0; i < tabs.Length; i++)
		{
			if (tabIndex == i)
			{
				tabs[i].Show();
			}
			else
			{
				tabs[i].Hide();
			}
		}
	}
	
	public void ShowWaitingBlocker()
	{
		waitingBlocker.SetActive(true);
	}
	
	public void HideWaitingBlocker()
	{
		waitingBlocker.SetActive(false);
	}
	
	
	public void OnGuildCreatedOrJoined()
	{
		UpdateLayout();
	}

	public void OnGuildLeft()
	{
		UpdateLayout();
	}
	
	public void OnRequestJoinGuildSent()
	{
		UpdateLayout();
	} 

	public void OnRequestJoinGuildExpired()
	{
		UpdateLayout();
	} 
}
