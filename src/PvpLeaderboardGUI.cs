/*
 * One leaderboard row, showing the position converted to one-based, the player name and the score.
 */
using UnityEngine;

public class PvpLeaderboardGUI : GUI3DScrollListItem<PvpLeaderboardEntryData>
{
	public GUI3DText positionText;
	public GUI3DText playerNameText;
	public GUI3DText honorPointsText;
	
	protected override void OnInit()
	{
		positionText.SetTags(dataItem.Position + 1);
		playerNameText.SetTags(dataItem.PlayerName);
		honorPointsText.SetTags(dataItem.Score);
	}
}
