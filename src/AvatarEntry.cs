/*
 * Holds one avatar definition from the avatar master list, parsed by InitFromJson from a JSON
 * hashtable: model, faction, skill ids, base stats, awakening data and tags. The other members
 * derive answers from those fields: the localized name, tag and skill membership, and the links
 * between an avatar and its awakened form. Those links come from linear searches over the avatar
 * master list. IsSameClass builds on them, and GetWeaknessFaction scans the faction master list in
 * the same way.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AvatarEntry : MasterListEntry {

    public const string PVP_DEFENSES_ID = "pvpDefenses";
    public const string GENERIC_ID = "generic-blue";
    public const string DUMMY_ID = "dummy-blue";
    
    public string BaseAvatarId { get; protected set; }
    public string Model { get; protected set; }
    public string PortraitId { get; protected set; }

    public string Name {
        get {
            // Looks up the key Id + "_NAME" in the "Avatars" table and passes BaseAvatarId as the
            // third argument; Id is declared on the base class.
            return GUI3DLocalization.Instance.GetText("Avatars", this.Id + "_NAME", this.BaseAvatarId );
        }
    }
    
    public GUI3DLocalizationTextProxy NameLocalizable{
        get { 
            // Builds a new proxy on every access, with the same table, key and third argument as
            // Name.
            return new GUI3DLocalizationTextProxy("Avatars", this.Id + "_NAME", this.BaseAvatarId);    
        }
    }
    
    public string FactionType { get; protected set; }
    public SacrificeType SacrificeType { get; protected set; }
    
    public string Skill1Id { get; protected set; }
    public string Skill2Id { get; protected set; }
    public string Skill3Id { get; protected set; }
    public string Skill4Id { get; protected set; }
    public string LeaderSkillId { get; protected set; }
    
    public int PowerRating { get; protected set;}
    public int Health { get; protected set; }
    public int Damage { get; protected set; }
    public int Defense { get; protected set; }
    public int Speed { get; protected set; }
    public int CriticalChance { get; protected set; }
    public int CriticalDamage { get; protected set; }

    public bool IsBoss { get; protected set; }
    public bool IsDefense { get; protected set; }
    public bool Enabled { get; protected set; }
    
    public bool IsAwaken { get; protected set;}
    public string AwakenId { get; protected set; }
    
    public KeyValueCollection ResourcesToAwaken;
    
    public HeroNameType NameType { get; protected set; }
    
    public string[] Tags { get; protected set; }
    
    public HeroQuality NaturalQuality { get; protected set; }
    
    public bool ShowInCollection { get; protected set; }
    
    //Cached data

    private List<SkillEntry> skills;

    public List<SkillEntry> ActiveSkills = new List<SkillEntry>();

    public List<SkillEntry> AllSkills = new List<SkillEntry>();
    public SkillEntry LeaderSkill;

    public override void InitFromJson(System.Collections.Hashtable ht){
        base.InitFromJson(ht);

        this.BaseAvatarId = MiniJSONUtils.GetString(ht, "BaseAvatarId", string.Empty);
        this.FactionType = MiniJSONUtils.GetString(ht, "FactionType", string.Empty);
        this.Model = MiniJSONUtils.GetString(ht, "Model", string.Empty);
        // The integer cast keeps any value, including one with no named enum member, so
        // out-of-range data is not rejected here; the same holds for NameType and NaturalQuality.
        this.SacrificeType = (SacrificeType) MiniJSONUtils.GetInt32(ht, "SacrificeType", 0);
        
        this.Skill1Id = MiniJSONUtils.GetString(ht, "Skill1Id", string.Empty);
        this.Skill2Id = MiniJSONUtils.GetString(ht, "Skill2Id", string.Empty);
        this.Skill3Id = MiniJSONUtils.GetString(ht, "Skill3Id", string.Empty);
        this.Skill4Id = MiniJSONUtils.GetString(ht, "Skill4Id", string.Empty);
        this.LeaderSkillId = MiniJSONUtils.GetString(ht, "LeaderSkillId", string.Empty);
        this.AwakenId  = MiniJSONUtils.GetString(ht, "AwakenId", string.Empty);
        // The awakening cost is parsed from a single string field by
        // KeyValueCollection.FromString.
        this.ResourcesToAwaken = KeyValueCollection.FromString( MiniJSONUtils.GetString(ht, "ResourcesToAwaken", string.Empty) );
        this.IsAwaken = MiniJSONUtils.GetBool(ht, "IsAwaken", false);

        
        
        this.PowerRating = MiniJSONUtils.GetInt32(ht, "PowerRating", 0);
        this.Health = MiniJSONUtils.GetInt32(ht, "Health", 0);
        this.Damage = MiniJSONUtils.GetInt32(ht, "Damage", 0);
        this.Defense = MiniJSONUtils.GetInt32(ht, "Defense", 0);
        this.Speed = MiniJSONUtils.GetInt32(ht, "Speed", 0);
        this.CriticalChance = MiniJSONUtils.GetInt32(ht, "CriticalChance", 0);
        this.CriticalDamage = MiniJSONUtils.GetInt32(ht, "CriticalDamage", 0);
        this.IsBoss = MiniJSONUtils.GetBool(ht, "IsBoss", false);
        this.IsDefense = MiniJSONUtils.GetBool(ht, "IsDefense", false);
        this.Enabled = MiniJSONUtils.GetBool(ht, "Enabled", false);
        this.NameType = (HeroNameType) MiniJSONUtils.GetInt32(ht, "NameType", 0 );
        this.NaturalQuality = (HeroQuality) MiniJSONUtils.GetInt32(ht, "NaturalQuality", 0);
        // Tags come from one ';'-separated string with empty pieces dropped. For example,
        // "boss;;fire" gives ["boss", "fire"], and an empty string gives an empty array rather
        // than null.
        this.Tags = MiniJSONUtils.GetString(ht, "Tags", string.Empty).Split(new char[]{';'}, StringSplitOptions.RemoveEmptyEntries);
        // Unlike the other flags, ShowInCollection is passed true as its default.
        this.ShowInCollection = MiniJSONUtils.GetBool(ht, "ShowInCollection", true );
        
        //Computed id
        string[] idParts = Model.Split( new char[]{'/'} );
        // PortraitId is the second '/'-separated part of Model plus "Portrait", so
        // "Heroes/Knight/Knight" gives "KnightPortrait"; a Model without '/' leaves PortraitId
        // unassigned by this call.
        if( idParts.Length >= 2 ){
            this.PortraitId = idParts[1] + "Portrait";
        }
    }

    public bool HasTag(string tag)
    {
        // Exact, case-sensitive match against the parsed Tags array.
        return Array.IndexOf(Tags, tag) >= 0;
    }

    public bool HasSkill(string skillId)
    {
        // Plain string equality over the four skill slots and the leader slot, so an empty skillId
        // matches whenever any of those slots is empty.
        return 
            skillId == Skill1Id 
            || skillId == Skill2Id 
            || skillId == Skill3Id
            || skillId == Skill4Id 
            || skillId == LeaderSkillId;
    }

    /// <summary>
    /// Retrieves the awaken version of this avatar.
    /// </summary>
    /// <value>The awaken avatar entry.</value>
    public AvatarEntry AwakenAvatarEntry{
        get {
            // Only a non-awakened avatar with a non-empty AwakenId has an awakened form; the
            // master list is searched by Id, and null comes back when no entry matches.
            if(!this.IsAwaken && !string.IsNullOrEmpty(this.AwakenId)){
                return MasterList<AvatarMasterList, AvatarEntry>.Instance.Entries.Find(x => x.Id == this.AwakenId);
            }else{
                return null;
            }
        }
    }

    /// <summary>
    /// Retrieves an avatar entry of the non-awaken version of the avatar.
    /// </summary>
    /// <value>The non-awaken avatar entry.</value>
    public AvatarEntry NonAwakenAvatarEntry{
        get {
            if(IsAwaken){
                // Reverse lookup that returns the first avatar whose AwakenId equals this Id, or
                // null if none; a non-awakened avatar always gets null.
                return MasterList<AvatarMasterList, AvatarEntry>.Instance.Entries.Find(x => x.AwakenId == this.Id);
            }else{
                return null;
            }
        }
    }

    public bool IsSameClass(AvatarEntry other){

        // other must not be null. Two avatars are the same class when their BaseAvatarId values
        // match directly, or after an awakened side is replaced by its non-awakened entry. For
        // example, an awakened entry whose non-awakened form has BaseAvatarId "knight" matches a
        // plain "knight".
        if (this.BaseAvatarId == other.BaseAvatarId)
            return true;

        if( IsAwaken )
        {
            AvatarEntry nonAwaken = NonAwakenAvatarEntry;
            if( nonAwaken != null && nonAwaken.BaseAvatarId == other.BaseAvatarId)
                return true;
        }

        // Mirrors the previous check with the roles swapped; when both sides are awakened, only
        // the direct comparison and these one-sided substitutions are tried.
        if( other.IsAwaken )
        {
            AvatarEntry nonAwaken = other.NonAwakenAvatarEntry;
            if (nonAwaken != null && nonAwaken.BaseAvatarId == this.BaseAvatarId)
                return true;
        }

        return false;
    }


    public FactionEntry GetWeaknessFaction(){
        // Returns the first faction whose GoodAgainst equals this avatar's FactionType, or null
        // when none matches; if several match, the master list order decides.
        for( int i=0; i < MasterList<FactionMasterList, FactionEntry>.Instance.Entries.Count; i++){
            if( MasterList<FactionMasterList, FactionEntry>.Instance.Entries[i].GoodAgainst == this.FactionType ){
                return MasterList<FactionMasterList, FactionEntry>.Instance.Entries[i];
            }
        }
        return null;
    }
}
