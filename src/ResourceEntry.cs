/*
 * Holds a resource's name, description and icon from JSON; the constants give the ids used for
 * gold and for a random resource. Icon starts empty before loading.
 */
using System.Collections;

public class ResourceEntry : MasterListEntry
{
	public const string GOLD_RESOURCE_ID = "gold";
	public const string RANDOM_RESOURCE_ID = "random";
    public string Name;
    public string Description;
    public string Icon = string.Empty;

    public override void InitFromJson(Hashtable ht)
    {
        base.InitFromJson(ht);

        Name = MiniJSONUtils.GetString(ht, "Name", string.Empty);
        Description = MiniJSONUtils.GetString(ht, "Description", string.Empty);
        Icon = MiniJSONUtils.GetString(ht, "Icon", string.Empty);
    }
}
