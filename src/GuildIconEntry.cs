/*
 * Holds a guild icon's name, the group it is listed under and its icon id, each read from JSON
 * with empty-string fallbacks.
 */
using System.Collections;

public class GuildIconEntry : MasterListEntry
{
    public string Name;

	public string IconGroup;

    public string IconId;

    public override void InitFromJson(Hashtable ht)
    {
        base.InitFromJson(ht);

	    Name = MiniJSONUtils.GetString(ht, "Name", string.Empty);
		IconGroup = MiniJSONUtils.GetString(ht, "IconGroup", string.Empty);
		IconId = MiniJSONUtils.GetString(ht, "IconId", string.Empty);
	}
}
