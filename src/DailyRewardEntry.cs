/*
 * Maps a day number to the drop bag id rewarded on that day, read from JSON with 0 and empty
 * fallbacks.
 */
using System.Collections;

public class DailyRewardEntry : MasterListEntry
{
	public int Day;
    public string DropBagId;

    public override void InitFromJson(Hashtable ht)
    {
        base.InitFromJson(ht);

        Day = MiniJSONUtils.GetInt32(ht, "Day", 0);
        DropBagId = MiniJSONUtils.GetString(ht, "DropBagId", string.Empty);
    }
}
