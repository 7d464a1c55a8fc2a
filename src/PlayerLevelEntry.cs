using System.Collections;

/// <summary>
/// Per-level player parameters: XP needed to advance, energy caps, rewards on defeat and the
/// feature that unlocks. Every missing numeric field reads as 0.
/// </summary>
public class PlayerLevelEntry : MasterListEntry
{
    public int Level
    {
        get;
		protected set;
    }

    public int NextLevelXp
    {
        get;
		protected set;
    }

    public int MaxEnergy
    {
        get;
		protected set;
    }

    public int MaxMultiplayerEnergy
    {
        get;
		protected set;
    }

	/// <summary>
	/// The amount of PVP currency the player will receive on defeat.
	/// </summary>
	public int PvpCurrencyOnDefeat
	{
		get;
		protected set;
	}

	/// <summary>
	/// The amount of gold the player will receive on defeat.
	/// </summary>
	public int GoldOnDefeat
	{
		get;
		protected set;
	}

    public int PvpDefensesDamage
    {
        get;
        protected set;
    }

    /// <summary>
    /// The features unlocked at this level.
    /// </summary>
    public PlayerFeature FeatureUnlocked
    {
        get;
        protected set;
    }

    public string DropBagId
    {
        get;
        protected set;
    }
    
    public override void InitFromJson(Hashtable ht)
    {
        base.InitFromJson(ht);

        this.Level = MiniJSONUtils.GetInt32(ht, "Level", 0);
        this.NextLevelXp = MiniJSONUtils.GetInt32(ht, "NextLevelXp", 0);
        this.MaxEnergy = MiniJSONUtils.GetInt32(ht, "MaxEnergy", 0);
        this.MaxMultiplayerEnergy = MiniJSONUtils.GetInt32(ht, "MaxMultiplayerEnergy", 0);
	    this.PvpCurrencyOnDefeat = MiniJSONUtils.GetInt32(ht, "PvpCurrencyOnDefeat", 0);
	    this.GoldOnDefeat = MiniJSONUtils.GetInt32(ht, "GoldOnDefeat", 0);
        this.PvpDefensesDamage = MiniJSONUtils.GetInt32(ht, "PvpDefensesDamage", 0);
        // Stored as a PlayerFeature cast from an integer, so 0 stands for whichever member has
        // that value.
        this.FeatureUnlocked = (PlayerFeature)MiniJSONUtils.GetInt32(ht, "FeatureUnlocked", 0);
        this.DropBagId = MiniJSONUtils.GetString(ht, "DropBagId", string.Empty);
    }
}
