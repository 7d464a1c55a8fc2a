using System.Collections;

/// <summary>
/// One row of a master list; every entry has an Id.
/// </summary>
public class MasterListEntry
{
	public string Id;

	public virtual void InitFromJson(Hashtable ht)
	{
		this.Id = MiniJSONUtils.GetString(ht, "Id", string.Empty);
	}
}
