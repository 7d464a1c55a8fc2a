/// <summary>
/// Server rune prize entries, constructed with the "serverRunePrize" name and no extra lookups.
/// </summary>
public class ServerRunePrizeMasterList : MasterList<ServerRunePrizeMasterList, ServerRunePrizeEntry>
{
	public ServerRunePrizeMasterList() : base("serverRunePrize")
	{

	}
}
