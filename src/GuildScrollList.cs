/// <summary>
/// Binds the generic scroll list to guild rows and their data.
/// </summary>
public class GuildScrollList : GUI3DScrollListData<GuildListItem, GuildData>
{

}
