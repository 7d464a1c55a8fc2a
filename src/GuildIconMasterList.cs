/// <summary>
/// Guild icon entries, constructed with the "guildIcons" name; OnInit adds nothing.
/// </summary>
public class GuildIconMasterList : MasterList<GuildIconMasterList, GuildIconEntry>
{
	public GuildIconMasterList() : base("guildIcons")
	{

	}
	
	protected override void OnInit()
	{
        
	}

}
