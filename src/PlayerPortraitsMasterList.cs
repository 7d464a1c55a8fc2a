/// <summary>
/// Player portrait entries, constructed with the "playerPortraits" name and no extra lookups.
/// </summary>
public class PlayerPortraitsMasterList : MasterList<PlayerPortraitsMasterList, PlayerPortraitEntry>
{
	public PlayerPortraitsMasterList() : base("playerPortraits")
	{
        
	}
}
