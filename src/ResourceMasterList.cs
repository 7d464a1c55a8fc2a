/// <summary>
/// Resource entries, constructed with the "resources" name and no extra lookups.
/// </summary>
public class ResourceMasterList : MasterList<ResourceMasterList, ResourceEntry>
{
	public ResourceMasterList() : base("resources")
	{

	}	
}
