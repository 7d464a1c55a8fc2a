/*
 * Describes one level of a guild upgrade: its id and level, display text, type, amount, guild
 * currency cost and upgrade time, all read from JSON. ValidateRequirements decides whether this
 * level can be bought by checking the previous level of the same UpgradeId in the guild's data.
 */
using System;
using System.Collections;

public class GuildUpgradeEntry : MasterListEntry
{
    public string UpgradeId;
    public int UpgradeLevel;

    public string Name;
    public string Description;
    public string Icon;
    public GuildUpgradeType Type;
    public int Amount;
    public int CostGuildCurrency;
    public int UpgradeTime;

    public TurnBattleSimulation.AttributeModifiers PartyBuff = new TurnBattleSimulation.AttributeModifiers();

    public bool ValidateRequirements(GuildData guild, int serverTime)
    {        
        // Level 0 has no prerequisite. For level 2, level 1 must already be bought and must no
        // longer be in progress at serverTime.
        if (UpgradeLevel > 0)
        {
            return guild.IsBoughtUpgrade(UpgradeId, UpgradeLevel - 1) && 
                !guild.IsBoughtUpgradeInProgress(UpgradeId, UpgradeLevel - 1, serverTime);
        }
        return true;
    }
    
    public override void InitFromJson(Hashtable ht)
    {
        base.InitFromJson(ht);
	    UpgradeId = MiniJSONUtils.GetString(ht, "UpgradeId", string.Empty);
        UpgradeLevel = MiniJSONUtils.GetInt32(ht, "UpgradeLevel", 0);

        Name = MiniJSONUtils.GetString(ht, "Name", string.Empty);
        Description = MiniJSONUtils.GetString(ht, "Description", string.Empty);
        Icon = MiniJSONUtils.GetString(ht, "Icon", string.Empty);
        Type = (GuildUpgradeType)MiniJSONUtils.GetInt32(ht, "Type", 0);
        Amount = MiniJSONUtils.GetInt32(ht, "Amount", 0);
        CostGuildCurrency = MiniJSONUtils.GetInt32(ht, "CostGuildCurrency", 0);
        UpgradeTime = MiniJSONUtils.GetInt32(ht, "UpgradeTime", 0);
    }
}
