/*
 * Holds one name string and its HeroNameType, read from JSON; Name starts as an empty string
 * before loading.
 */
using System.Collections;

public class HeroNameEntry : MasterListEntry
{
    public HeroNameType NameType;
    public string Name = string.Empty;

    public override void InitFromJson(Hashtable ht)
    {
        base.InitFromJson(ht);
        Name = MiniJSONUtils.GetString(ht, "Name", string.Empty);
		NameType = (HeroNameType)MiniJSONUtils.GetInt32(ht, "NameType", 0);
	}
}
