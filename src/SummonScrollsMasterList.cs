/// <summary>
/// Summon scroll entries, constructed with the "summonScrolls" name and no extra lookups.
/// </summary>
public class SummonScrollsMasterList : MasterList<SummonScrollsMasterList, SummonScrollsEntry>
{
	public SummonScrollsMasterList() : base("summonScrolls")
	{
	}
}
