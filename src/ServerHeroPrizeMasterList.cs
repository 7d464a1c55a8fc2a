/// <summary>
/// Server hero prize entries, constructed with the "serverHeroPrize" name and no extra lookups.
/// </summary>
public class ServerHeroPrizeMasterList : MasterList<ServerHeroPrizeMasterList, ServerHeroPrizeEntry>
{
	public ServerHeroPrizeMasterList() : base("serverHeroPrize")
	{
	}
}
