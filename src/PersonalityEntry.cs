using System.Collections;

/// <summary>
/// Personality stat multipliers expressed as percentages. A missing column defaults to 100, meaning
/// no change, unlike the level table where missing values read as 0.
/// </summary>
public class PersonalityEntry : MasterListEntry
{
    /// <summary>
    /// The multiplier for this character's damage.
    /// </summary>
    public int DamageMultiplier;

    /// <summary>
    /// The multiplier for this character's health.
    /// </summary>
    public int HealthMultiplier;

    /// <summary>
    /// The multiplier for this character's defense.
    /// </summary>
    public int DefenseMultiplier;

    /// <summary>
    /// The multiplier for this character's speed.
    /// </summary>
    public int SpeedMultiplier;

    /// <summary>
    /// The multiplier for this character's critical chance.
    /// </summary>
    public int CriticalChanceMultiplier;

    /// <summary>
    /// The multiplier for this character's critical damage.
    /// </summary>
    public int CriticalDamageMultiplier;

	/// <summary>
	/// The personality of this character.
	/// </summary>
	public HeroPersonality HeroPersonality;
	
	/// <summary>
	/// The name of this personality.
	/// </summary>
	public string Name;

    public override void InitFromJson(Hashtable ht)
    {
        base.InitFromJson(ht);

        // The defaults of 100 keep a partly filled row neutral; changing them would alter every
        // personality that leaves the column out.
        DamageMultiplier = MiniJSONUtils.GetInt32(ht, "DamageMultiplier", 100);
        HealthMultiplier = MiniJSONUtils.GetInt32(ht, "HealthMultiplier", 100);
        DefenseMultiplier = MiniJSONUtils.GetInt32(ht, "DefenseMultiplier", 100);
        SpeedMultiplier = MiniJSONUtils.GetInt32(ht, "SpeedMultiplier", 100);
        CriticalChanceMultiplier = MiniJSONUtils.GetInt32(ht, "CriticalChanceMultiplier", 100);
        CriticalDamageMultiplier = MiniJSONUtils.GetInt32(ht, "CriticalDamageMultiplier", 100);
        HeroPersonality = (HeroPersonality)MiniJSONUtils.GetInt32(ht, "HeroPersonality", 0);
        Name = MiniJSONUtils.GetString(ht, "Name", string.Empty);
    }
}
