/*
 * Holds a player portrait's name and icon, read from a JSON hashtable with empty strings as
 * fallbacks.
 */
using System.Collections;

public class PlayerPortraitEntry : MasterListEntry
{
    public string Name;
    public string Icon;

    public override void InitFromJson(Hashtable ht)
    {
        base.InitFromJson(ht);
        
        Name = MiniJSONUtils.GetString(ht, "Name", string.Empty);
        Icon = MiniJSONUtils.GetString(ht, "Icon", string.Empty);
    }
}
