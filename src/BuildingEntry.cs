/*
 * Holds a building's name, description and upgrade text, read from a JSON hashtable with empty
 * strings as fallbacks after the base class reads its part.
 */
using System.Collections;

public class BuildingEntry : MasterListEntry
{
    public string Name;
    public string Description;
    public string UpgradeDescription;
    public int MaxLevel;

    public override void InitFromJson(Hashtable ht)
    {
        base.InitFromJson(ht);

        Name = MiniJSONUtils.GetString(ht, "Name", string.Empty);
        Description = MiniJSONUtils.GetString(ht, "Description", string.Empty);
        UpgradeDescription = MiniJSONUtils.GetString(ht, "UpgradeDescription", string.Empty);
	}
}
