/// <summary>
/// Answers faction matchups from each entry's single GoodAgainst id: source is good against
/// opposing when source's entry names opposing, and bad against it when opposing's entry names
/// source.
/// </summary>
public class FactionMasterList : MasterList<FactionMasterList, FactionEntry>
{
	public FactionMasterList() : base("factions")
	{

	}
	
	public bool IsFactionGoodAgainst(string sourceFaction, string opposingFaction)
	{
		return GetEntryById(sourceFaction).GoodAgainst == opposingFaction;
	}
	
	public bool IsFactionBadAgainst(string sourceFaction, string opposingFaction)
	{
		return GetEntryById(opposingFaction).GoodAgainst == sourceFaction;
	}
}
