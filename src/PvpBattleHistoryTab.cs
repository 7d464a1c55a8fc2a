/*
 * Fills the battle history list each time the tab is shown. If the cached log in GameData is
 * valid, it is used directly. If not, a waiting popup is shown and the log is requested from the
 * server. On success the reply is stored in GameData and the load is retried, and this time it
 * takes the cached path.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvpBattleHistoryTab : PvpArenaTab
{
	public PvpBattleHistoryScrollList battleHistoryScrollList;
	
	private bool waitingServer = false;
    private GUI3DPopup waitingServerPopup;
	
    protected override void OnShow()
    {
		LoadBattleHistory();
    }
	
    private void LoadBattleHistory()
    {
		// Blocks a second request while one is already pending, for example when the tab is shown
		// twice before the reply arrives.
		if (waitingServer)
			return;
		
		if (!GameData.Instance.MultiplayerBattleLogData.IsValid)
		{
			waitingServer = true;
	        waitingServerPopup = GUI3DPopupManager.Instance.ShowPopup("WaitingServer");
			MonoBehaviorSingleton<GameServer>.Instance.ReadBattleLog(OnReadBattleLogComplete);
		}
		else
		{
			// The battles are copied into a new list, so the scroll list does not hold the cache's
			// own list.
			List<MultiplayerBattleData> battles = new List<MultiplayerBattleData>(GameData.Instance.MultiplayerBattleLogData.Value.battles);
			battleHistoryScrollList.Init(battles);
		}
    }

	private void OnReadBattleLogComplete(bool res, MultiplayerBattleLogData multiplayerBattleLogData)
	{
		waitingServer = false;
	    if (waitingServerPopup)
	    {
	        waitingServerPopup.Close(PopupResult.Cancel);
	        waitingServerPopup = null;
	    }
		
		// On failure the popup still closes, but the list is left as it was and nothing is
		// retried.
		if (res)
		{
			GameData.Instance.MultiplayerBattleLogData = multiplayerBattleLogData;
			
			LoadBattleHistory();
		}
	}
}
