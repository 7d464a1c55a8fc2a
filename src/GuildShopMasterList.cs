/*
 * Guild shop entries, with EnabledEntries rebuilt in OnInit as the subset that has Enabled set,
 * kept in Entries order.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildShopMasterList : MasterList<GuildShopMasterList, GuildShopEntry>
{
    public List<GuildShopEntry> EnabledEntries = new List<GuildShopEntry>();

	public GuildShopMasterList () : base("guildShop")
	{

	}

	protected override void OnInit ()
	{
        EnabledEntries = Entries.FindAll(x => x.Enabled);
    }
}
