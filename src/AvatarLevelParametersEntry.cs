/*
 * Holds one row of hero level tuning for a given quality and level: the XP needed to advance, XP
 * per fight, four stat multipliers, and the sacrifice cost and XP. InitFromJson fills every field
 * from a parsed JSON hashtable after the base class reads its own part of the same table, passing
 * 0 as the fallback for each key.
 */
using System.Collections;

public class AvatarLevelParametersEntry : MasterListEntry
{
    public const string EVOLUTION_REQUIREMENT_CLASS = "class";
    public const string EVOLUTION_REQUIREMENT_QUALITY = "quality";
    public const string EVOLUTION_REQUIREMENT_LEVEL = "level";
    public const string EVOLUTION_REQUIREMENT_QUANTITY = "quantity";
    
	public HeroQuality Quality;
	public int Level;
	public int NextLevelXp;
    public int XpPerFight;
    public int DamageMultiplier;
    public int HealthMultiplier;
    public int DefenseMultiplier;
    public int SpeedMultiplier;
    public int SacrificeCost;
    public int SacrificeXp;
    
    public override void InitFromJson(Hashtable ht)
    {
        base.InitFromJson(ht);

        // The stored integer is cast straight to HeroQuality with no range check, so a number
        // outside the enum is kept as an undefined enum value.
        this.Quality = (HeroQuality)MiniJSONUtils.GetInt32(ht, "Quality", 0);
        this.Level = MiniJSONUtils.GetInt32(ht, "Level", 0);
        this.NextLevelXp = MiniJSONUtils.GetInt32(ht, "NextLevelXp", 0);
        this.XpPerFight = MiniJSONUtils.GetInt32(ht, "XpPerFight", 0);
        this.DamageMultiplier = MiniJSONUtils.GetInt32(ht, "DamageMultiplier", 0);
        this.HealthMultiplier = MiniJSONUtils.GetInt32(ht, "HealthMultiplier", 0);
        this.DefenseMultiplier = MiniJSONUtils.GetInt32(ht, "DefenseMultiplier", 0);
        this.SpeedMultiplier = MiniJSONUtils.GetInt32(ht, "SpeedMultiplier", 0);
        this.SacrificeCost = MiniJSONUtils.GetInt32(ht, "SacrificeCost", 0);
        this.SacrificeXp = MiniJSONUtils.GetInt32(ht, "SacrificeXp", 0);
    }
}
