/*
 * Shows the PvP leaderboard along with the player's own position and honor points. On show, two
 * independent server requests may run, one for the player's position and one for the full board.
 * Each has its own wait flag, and they share a single waiting popup that closes only when both
 * flags are clear. Results are cached in GameData. Platform-specific buttons are shown only on
 * their platform, and all of them open the native leaderboard.
 */
using UnityEngine;
using UnityEngine.UI;

public class PvpLeaderboardTab : PvpArenaTab
{
	public PvpLeaderboardScrollList leaderboardScrollList;
	public GameObject yourPositionContainer;
	public GUI3DText yourPositionText;
    public GUI3DText yourHonorPointsText;
    public Button[] leaderboardButtons;
    public GameObject[] androidButtons;
    public GameObject[] iosButtons;
    public GameObject[] editorButtons;

	private bool waitingPvpLeaderboard = false;
	private bool waitingMyPosition = false;
    private GUI3DPopup waitingServerPopup;
	
    protected override void OnInit()
	{
		InitLeaderboardButtons();
	}
	
    protected override void OnShow()
    {
		UpdatePlayerData();
		UpdateLeaderboards();
    }
	
	private void UpdatePlayerData()
	{
		if (waitingMyPosition)
			return;
		
		// The player's row stays hidden until a valid position is available.
		if (!GameData.Instance.PvpLeaderboardMyPosition.IsValid)
		{
			yourPositionContainer.SetActive(false);
			
			waitingMyPosition = true;
			// The popup is shared between the two requests, so only the first request creates it.
			if (!waitingServerPopup)
			{
		        waitingServerPopup = GUI3DPopupManager.Instance.ShowPopup("WaitingServer");
			}
			MonoBehaviorSingleton<GameServer>.Instance.QueryMyPvpLeaderboardPosition(OnQueryMyPvpLeaderboardPositionComplete);
		}
		else
		{
			yourPositionContainer.SetActive(true);
			
			// -1 means unknown. If the cached value is -1, the player's index in the full board is
			// used instead; for example, index 4 shows as 5.
			int position = -1;
			
			if (GameData.Instance.PvpLeaderboardMyPosition.IsValid)
			{
				position = GameData.Instance.PvpLeaderboardMyPosition.Value;
			}
			
			if (position == -1 && GameData.Instance.PvpLeaderboardData.IsValid)
			{
				int plPosition = GameData.Instance.PvpLeaderboardData.Value.GetPosition(GameData.Instance.PlayerData.PlayerId);
				if (plPosition >= 0)					
					position = plPosition;
			}
			
			if (position != -1)
				yourPositionText.SetTags(position+1);
			else
				yourPositionText.SetTags("Processing..");
			
	        yourHonorPointsText.SetTags(GameData.Instance.PlayerData.HonorPoints);
		}
	}
	
	private void UpdateLeaderboards()
	{
		if (waitingPvpLeaderboard)
			return;
		
		if (!GameData.Instance.PvpLeaderboardData.IsValid)
		{
			waitingPvpLeaderboard = true;
			if (!waitingServerPopup)
			{
		        waitingServerPopup = GUI3DPopupManager.Instance.ShowPopup("WaitingServer");
			}
			MonoBehaviorSingleton<GameServer>.Instance.QueryPvpLeaderboard(OnQueryLeaderboardComplete);
		}
		else
		{
			// The player's own entry gets their local honor points, so the list matches the figure
			// shown above it.
			if (GameData.Instance.PvpLeaderboardData.Value.GetPosition(GameData.Instance.PlayerData.PlayerId) >= 0)
			{
				GameData.Instance.PvpLeaderboardData.Value.SetEntryHonorPoints(GameData.Instance.PlayerData.PlayerId, GameData.Instance.PlayerData.HonorPoints);
			}

			leaderboardScrollList.Init(GameData.Instance.PvpLeaderboardData.Value.Entries);
		}
	}

	/// <summary>
	/// On failure nothing is cached. The list stays unfilled, and the next show will request the
	/// board again.
	/// </summary>
	private void OnQueryLeaderboardComplete(bool res, PvpLeaderboardData leaderboardData)
	{
		waitingPvpLeaderboard = false;
		if (res)
		{
			GameData.Instance.PvpLeaderboardData = leaderboardData;
			
			UpdateLeaderboards();
		}
		
		// The popup closes only after both requests have finished; if the board arrives first
		// while the position is still pending, it stays open.
		if (!waitingMyPosition && !waitingPvpLeaderboard && waitingServerPopup)
		{
			waitingServerPopup.Close(PopupResult.Cancel);
			waitingServerPopup = null;
		}		
	}
	
	private void OnQueryMyPvpLeaderboardPositionComplete(bool res, int position)
	{
		// The position argument is not read here; UpdatePlayerData takes the value from GameData
		// again.
		waitingMyPosition = false;
		if (res)
		{
			UpdatePlayerData();
		}
		if (!waitingMyPosition && !waitingPvpLeaderboard && waitingServerPopup)
		{
			waitingServerPopup.Close(PopupResult.Cancel);
			waitingServerPopup = null;
		}		
	}
	
    private void InitLeaderboardButtons()
    {
        for (int i = 0; i < iosButtons.Length; i++)
        {
            // Each group is shown only on its own platform, and the editor group only when running
            // in the editor.
            iosButtons[i].SetActive(Application.platform == RuntimePlatform.IPhonePlayer);
        }

        for (int i = 0; i < androidButtons.Length; i++)
        {
            androidButtons[i].SetActive(Application.platform == RuntimePlatform.Android);
        }

        for (int i = 0; i < editorButtons.Length; i++)
        {
            editorButtons[i].SetActive(Application.isEditor);
        }

        // Every leaderboard button, on any platform, opens the same top PvP players board.
        for (int i = 0; i < leaderboardButtons.Length; i++)
        {
            leaderboardButtons[i].onClick.AddListener(OnLeaderboardButton);
        }
    }
	
	private void OnLeaderboardButton()
	{
		MonoBehaviorSingleton<GamePlatform>.Instance.ShowLeaderboard (GamePlatform.LeaderboardType.TopPvpPlayers);
	}
}
