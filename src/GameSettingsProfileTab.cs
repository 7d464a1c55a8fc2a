/*
 * Fills the profile tab from the current player data each time it is shown: level, XP progress,
 * power rating, portrait, trophies, arena rank and results, and the guild summary. The arena rank
 * comes from cached leaderboard data when that is valid. Otherwise a server query is started and
 * its callback fills the text in later. Update keeps the shown name in step with later renames.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSettingsProfileTab : GameSettingsTab
{
	//
	// Widgets
	//
	public GUI3DText playerNameText;
	public GUI3DText playerLevelText;
	public GUI3DText playerXpText;
	public GUI3DText playerPowerRating;
	public GUI3DProgressBar playerXpProgress;
	public Image playerPortrait;
	public GUI3DText guildPowerRating;
	public GUI3DText guildNameText;
	public Button viewGuildButton;
	public GameObject guildContainer;
	public GUI3DText trophiesText;
	public GUI3DText arenaRankText;
	public GUI3DText arenaWinsText;
	public GUI3DText arenaLossesText;
	public Button changeNameButton;
	
	/// <summary>
	/// Static, so every instance of this tab shares a single in-flight leaderboard query.
	/// </summary>
	static bool waitingServer = false;
	
	PlayerData player = null;
	string lastName = string.Empty;

	protected override void OnInit()
	{
		if (viewGuildButton != null)
		{
			viewGuildButton.onClick.AddListener(OnViewGuildButton);
		}
		if (changeNameButton != null)
		{
			changeNameButton.onClick.AddListener(OnChangeNameButton);
		}
	}

	protected override void OnShow()
	{
		ShowPlayer(GameData.Instance.PlayerData);
	}

	void ShowPlayer (PlayerData player)
	{
		this.player = player;
		UpdateName ();
		playerLevelText.SetTags(player.Level + 1);
		playerXpText.SetTags(player.XP, player.NextLevelXP);
		playerXpText.gameObject.SetActive (player.HasNextLevel);
		if (player.HasNextLevel) 
		{
			// Percentage toward the next level: 250 of 1000 XP gives 25. At the top level the bar
			// is full and the XP text is hidden.
			playerXpProgress.progress = player.XP * 100 / player.NextLevelXP;
		} 
		else 
		{
			playerXpProgress.progress = 100f;
		}
		playerPortrait.sprite = PlayerPortraitFactory.Instance.GetIcon(player.SquadData.PortraitId);
		trophiesText.SetTags(player.HonorPoints);
		if (GameData.Instance.PvpLeaderboardMyPosition.IsValid)
		{
			// Positions are zero-based, so 0 shows as rank 1. A negative position shows "-".
			if (GameData.Instance.PvpLeaderboardMyPosition.Value >= 0)
			{
				arenaRankText.SetTags(GameData.Instance.PvpLeaderboardMyPosition.Value + 1);
			} 
			else 
			{
				arenaRankText.SetTags("-");
			}
		}
		else
		{
			arenaRankText.SetTags("...");
			if( !waitingServer )
			{
				waitingServer = true;
				GameServer.Instance.QueryMyPvpLeaderboardPosition(OnQueryMyPvpLeaderboardPositionComplete);
			}
		}
		arenaWinsText.SetTags(player.Stats.MultiplayerMatchesWon);
		arenaLossesText.SetTags(player.Stats.MultiplayerMatchesLost);
		playerPowerRating.SetTags(player.GetPowerRating());
		if (player.GuildData != null) 
		{
			guildContainer.SetActive(true);
			guildNameText.SetTags(player.GuildData.Name);
			guildPowerRating.SetTags(player.GuildData.TotalPowerRating);
		} 
		else 
		{
			guildContainer.SetActive(false);
		}
	}

	/// <summary>
	/// Writes the text only when the name differs from the last one written, so the per-frame
	/// Update call costs only a string compare.
	/// </summary>
	void UpdateName()
	{
		if ( player.SquadData.Name != lastName )
		{
			playerNameText.SetTags(player.SquadData.Name);
			lastName = player.SquadData.Name;
		}
	}
	
	public void Update()
	{
		UpdateName ();
	}

	private void OnQueryMyPvpLeaderboardPositionComplete(bool res, int position)
	{
		// Cleared before the liveness check so a later tab can query again even if this one was
		// destroyed. On failure the rank keeps showing "...".
		waitingServer = false;
		
		if (!this)
		{
			return;
		}

		if (res)
		{
			if (position >= 0)
			{
				arenaRankText.SetTags(position+1);
			}
			else
			{
				arenaRankText.SetTags("-");
			}
		}
	}

	private void OnViewGuildButton()
	{
		tabData.Close(PopupResult.No, true);
		GUI3DManager.Instance.ExecuteTransition("goguild");
	}

	private void OnChangeNameButton()
	{
		GUI3DPopupManager.Instance.ShowPopup(ChangeNamePopup.GUI_NAME);
	}
}
