/// <summary>
/// Lucky stone entries, constructed with the "luckyStones" name and no extra lookups.
/// </summary>
public class LuckyStonesMasterList : MasterList<LuckyStonesMasterList, LuckyStoneEntry>
{
	public LuckyStonesMasterList() : base("luckyStones")
	{

	}
}
