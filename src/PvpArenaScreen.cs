/*
 * Runs the PvP arena hub screen: a set of tabs switched by toggles, three buttons that fire named
 * transitions, and a weekly rewards countdown. Turning any toggle on rescans every tab, showing
 * those whose toggle is on (handing them this screen) and hiding the rest. Init forces the first
 * tab on. The countdown is computed from server time and refreshed at most about once per
 * real-time second.
 */
using UnityEngine;
using UnityEngine.UI;

public class PvpArenaScreen : GUI3DScreen
{	
	public PvpArenaTab[] tabs;
	
	public GUI3DText rewardsTimerText;
	public Button rewardsButton;
	
	public Button defenseButton;
	public Button attackButton;
	
	public static new string GUI_ID = "PvpArena";

	protected override void OnAwake()
	{
		for (int i = 0; i < tabs.Length; i++)
		{
			// The listener only receives the new bool, not which tab changed, so the handler has
			// to rescan every toggle.
			tabs[i].toggle.onValueChanged.AddListener(OnTabToggleClicked);
			tabs[i].Init();
		}
		
		attackButton.onClick.AddListener(OnAttackButtonClick);
		defenseButton.onClick.AddListener(OnDefenseButtonClick);
		rewardsButton.onClick.AddListener(OnRewardsButtonClick);
	}
	
	private void OnTabToggleClicked(bool clicked)
	{
		// Off events are ignored and only the on event triggers the rescan, so each switch between
		// tabs does the show/hide pass once.
		if (clicked)
		{
			for (int i = 0; i < tabs.Length; i++)
			{
				if (tabs[i].toggle.isOn)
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

	protected override void OnGui3DInit()
	{
		// The explicit call below makes sure the first tab is shown even if setting isOn raised no
		// change event.
		tabs[0].toggle.isOn = true;
		OnTabToggleClicked(true);
		
		UpdateRewardsTime();
	}

	private float nextUpdateTime;
	
	public void Update()
	{
		// Real time is used, so the countdown keeps ticking when Time.timeScale is changed.
		if (Time.realtimeSinceStartup > nextUpdateTime)
		{
			UpdateRewardsTime();
		}
	}

	private void UpdateRewardsTime()
	{
		if (GameData.Instance.ActivePvpWeeklyData != null)
		{
			long seconds = GameData.Instance.ActivePvpWeeklyData.GetRemainingTime(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow());
			rewardsTimerText.SetTags(DateUtil.FormatTimeToSmallDHMS((int)seconds));
		}
		else
		{
			rewardsTimerText.SetTags(string.Empty);
		}
		
		// The next refresh is scheduled one second later; for example, an update at 10.2 s leaves
		// the text unchanged until a frame after 11.2 s.
		nextUpdateTime = Time.realtimeSinceStartup + 1f;
	}
	
	private void OnAttackButtonClick()
	{
		MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoPvpFindOpponent");
	
	}

	private void OnDefenseButtonClick()
	{
		MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoPvpDefenses");
	}

	private void OnRewardsButtonClick()
	{
		MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoPvpWeeklyRewards");
	}
}
