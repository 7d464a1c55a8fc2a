/// <summary>
/// Rune secondary stat entries, constructed with the "runeSecondaryStats" name and no extra
/// lookups.
/// </summary>
public class RuneSecondaryStatMasterList : MasterList<RuneSecondaryStatMasterList, RuneSecondaryStatEntry>
{
	public RuneSecondaryStatMasterList() : base("runeSecondaryStats")
	{

	}
	
}
