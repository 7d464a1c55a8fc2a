/*
 * Links a span of weekly PvP positions, from MinPosition to MaxPosition, to the drop bag id
 * awarded for that span, read from JSON.
 */
using System.Collections;

public class PvpWeeklyPrizeEntry : MasterListEntry
{
	public int MinPosition;
	public int MaxPosition;
	public string DropBagId;

    public override void InitFromJson(Hashtable ht)
    {
        base.InitFromJson(ht);

	    MinPosition = MiniJSONUtils.GetInt32(ht, "MinPosition", 0);
	    MaxPosition = MiniJSONUtils.GetInt32(ht, "MaxPosition", 0);
	    DropBagId = MiniJSONUtils.GetString(ht, "DropBagId", string.Empty);
    }
}
