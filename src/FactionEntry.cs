using System.Collections;

/// <summary>
/// A faction that has an advantage against the faction whose id is stored in GoodAgainst.
/// </summary>
public class FactionEntry : MasterListEntry
{
    /// <summary>
    /// The faction name.
    /// </summary>
    public string Name;

    /// <summary>
    /// The faction this one is good against.
    /// </summary>
    public string GoodAgainst;

	/// <summary>
	/// The faction order in UI.
	/// </summary>
	public int Order;
	
	public override void InitFromJson( Hashtable ht )
    {
        base.InitFromJson( ht );

        Name = MiniJSONUtils.GetString( ht, "Name", string.Empty );
        GoodAgainst = MiniJSONUtils.GetString( ht, "GoodAgainst", string.Empty );
        // A missing Order reads as 0, so those factions sort together at the front.
        Order = MiniJSONUtils.GetInt32(ht, "Order", 0);
	}
}
