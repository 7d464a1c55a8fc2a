/*
 * A scroll list that binds leaderboard rows to leaderboard entry data.
 */
using UnityEngine;

public class PvpLeaderboardScrollList : GUI3DScrollListData<PvpLeaderboardGUI, PvpLeaderboardEntryData>
{
}
