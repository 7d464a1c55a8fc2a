/// <summary>
/// Binds the generic scroll list to leaderboard rows and their entries.
/// </summary>
public class GuildLeaderboardScrollList : GUI3DScrollListData<GuildLeaderboardListItem, GuildLeaderboardEntryData>
{
}
