/*
 * Models one owned hero: its avatar, quality, level, xp, personality, runes and skill levels.
 * Derived data such as base stats, names and level rows is looked up from master lists on each
 * access rather than stored. FromJson and ToJson move the scalar fields through MiniJSON
 * Hashtables, and Clone is built on that round trip. Levelling goes through AddXp, which relies on
 * the level table's xp cap; Powerup either feeds sacrifice xp into it or raises quality. Stats
 * start from avatar base values scaled by level and personality percentages, then can add rune
 * bonuses resolved through a SquadData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HeroData
{
	/// <summary>
	/// Key into the avatar master list; Parameters, Name, FactionEntry and the base stats are all
	/// looked up through it.
	/// </summary>
	private string avatarId = string.Empty;
	/// <summary>
	/// -1 marks a hero with no assigned id, as built by BuildHeroesTemplate.
	/// </summary>
	private int id = -1;
	/// <summary>
	/// Set only through SetSquad; ToJson does not write it.
	/// </summary>
	private SquadData squad;
	private HeroQuality quality;
	private bool shiny;
	private HeroPersonality personality;
	private int level;
	private int xp;
	private int nameId;
	private int killCount;
	/// <summary>
	/// Null whenever nothing is equipped: both UnequipRune overloads and RemoveAllRunes reset it to
	/// null instead of leaving an empty list, so readers test for null first.
	/// </summary>
	private List<EquippedRuneData> equippedRunes;
	/// <summary>
	/// Created on first SetSkillLevel; GetSkillLevel treats a null list or a missing entry as level
	/// 0.
	/// </summary>
	private List<HeroSkillLevel> skillLevels;
	public SquadData Squad
	{
		get
		{
			return this.squad;
		}
	}
	public string AvatarId
	{
		get
		{
			return this.avatarId;
		}
	}
	public int Id
	{
		get
		{
			return this.id;
		}
	}
	public HeroQuality Quality
	{
		get
		{
			return this.quality;
		}
	}
	public bool Shiny
	{
		get
		{
			return this.shiny;
		}
	}
	public HeroPersonality Personality
	{
		get
		{
			return this.personality;
		}
	}
	/// <summary>
	/// Not cached: every use of this property repeats the master list lookup.
	/// </summary>
	public AvatarEntry Parameters
	{
		get
		{
			return MasterList<AvatarMasterList, AvatarEntry>.Instance.GetEntryById(this.avatarId);
		}
	}
	/// <summary>
	/// Level table row for the hero's current quality and level.
	/// </summary>
	public AvatarLevelParametersEntry ParametersLevel
	{
		get
		{
			return MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetEntryByQualityAndLevel(this.quality, this.level);
		}
	}
	public FactionEntry FactionEntry
	{
		get
		{
			return MasterList<FactionMasterList, FactionEntry>.Instance.GetEntryById(this.Parameters.FactionType);
		}
	}
	public PersonalityEntry PersonalityParameters
	{
		get
		{
			return MasterList<PersonalityMasterList, PersonalityEntry>.Instance.GetEntryByPersonality(this.personality);
		}
	}
	/// <summary>
	/// Indexed by the quality's integer value, so the price table needs an entry for every quality
	/// in use.
	/// </summary>
	public int SellPrice
	{
		get
		{
			return GameConstants.HeroSellPriceByQuality[(int)this.quality];
		}
	}
	/// <summary>
	/// Plain stat with no runes and no level or quality preview; the other stat properties below
	/// follow the same pattern.
	/// </summary>
	public int Health
	{
		get
		{
			int heroStat = this.GetHeroStat(HeroStat.Health, false, null, 0, 0, false);
			return heroStat;
		}
	}
	public int Damage
	{
		get
		{
			int heroStat = this.GetHeroStat(HeroStat.Damage, false, null, 0, 0, false);
			return heroStat;
		}
	}
	public int Defense
	{
		get
		{
			int heroStat = this.GetHeroStat(HeroStat.Defense, false, null, 0, 0, false);
			return heroStat;
		}
	}
	public int Speed
	{
		get
		{
			int heroStat = this.GetHeroStat(HeroStat.Speed, false, null, 0, 0, false);
			return heroStat;
		}
	}
	public int CriticalChance
	{
		get
		{
			int heroStat = this.GetHeroStat(HeroStat.CriticalChance, false, null, 0, 0, false);
			return heroStat;
		}
	}
	public int CriticalDamage
	{
		get
		{
			int heroStat = this.GetHeroStat(HeroStat.CriticalDamage, false, null, 0, 0, false);
			return heroStat;
		}
	}
	public List<EquippedRuneData> EquippedRunes
	{
		get
		{
			return this.equippedRunes;
		}
	}
	public List<HeroSkillLevel> SkillLevels
	{
		get
		{
			return this.skillLevels;
		}
	}
	public int Level
	{
		get
		{
			return this.level;
		}
	}
	public int Xp
	{
		get
		{
			return this.xp;
		}
	}
	public int KillCount
	{
		get
		{
			return this.killCount;
		}
	}
	public string Name
	{
		get
		{
			return this.Parameters.Name;
		}
	}
	public int NameId
	{
		get
		{
			return this.nameId;
		}
	}
	/// <summary>
	/// Avatars with any sacrifice type use the sage wording, and every other avatar uses the hero
	/// wording.
	/// </summary>
	public string QualityName
	{
		get
		{
			if (this.Parameters.SacrificeType != SacrificeType.None)
			{
				return HeroData.GetQualitySageName(this.Quality);
			}
			return HeroData.GetQualityHeroName(this.Quality);
		}
	}
	public bool IsMaxed
	{
		get
		{
			return MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.IsHeroMaxed(this.quality, this.level, this.xp);
		}
	}
	public int MaxLevel
	{
		get
		{
			return MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetMaxLevel(this.quality);
		}
	}
	/// <summary>
	/// Awakened avatars can rise while quality+1 stays below 6; all others can rise only while
	/// quality+1 does not pass GameConstants.MaxNonAwakenQuality.
	/// </summary>
	public bool HasNextQuality
	{
		get
		{
			if (this.Parameters.IsAwaken)
			{
				return (int)this.quality + 1 < 6;
			}
			return this.quality + 1 <= GameConstants.MaxNonAwakenQuality;
		}
	}
	/// <summary>
	/// Rises with quality: a quality whose integer value is 2 needs 3 source heroes.
	/// </summary>
	public int SameQualityHeroesRequiredToEvolve
	{
		get
		{
			return (int)this.quality + 1;
		}
	}
	public bool IsUsable
	{
		get
		{
			return this.Parameters.SacrificeType == SacrificeType.None;
		}
	}
	public HeroData(int id)
	{
		this.id = id;
	}
	/// <summary>
	/// Counts the sources whose quality is at or above this hero's, and the count must equal the
	/// requirement exactly. Example: at quality value 1 the hero needs 2 sources, so 3 qualifying
	/// sources return false.
	/// </summary>
	public bool CanEvolveFromHeroes(HeroData[] sourceHeroes)
	{
		int sameQualityHeroesRequiredToEvolve = this.SameQualityHeroesRequiredToEvolve;
		int qualifyingCount = 0;
		for (int i = 0; i < sourceHeroes.Length; i++)
		{
			if (sourceHeroes[i].Quality >= this.Quality)
			{
				qualifyingCount++;
			}
		}
		return qualifyingCount == sameQualityHeroesRequiredToEvolve;
	}
	/// <summary>
	/// A missing id stays -1. After parsing, an avatarId absent from the master list is logged and
	/// replaced with the generic avatar id, so later lookups go through that id instead.
	/// </summary>
	public static HeroData FromJson(object jsonObj)
	{
		if (!(jsonObj is Hashtable))
		{
			return null;
		}
		Hashtable hashtable = (Hashtable)jsonObj;
		int @int = MiniJSONUtils.GetInt32(hashtable, "id", -1);
		HeroData heroData = new HeroData(@int);
		heroData.avatarId = MiniJSONUtils.GetString(hashtable, "avatarId", string.Empty);
		heroData.level = MiniJSONUtils.GetInt32(hashtable, "level", 0);
		heroData.xp = MiniJSONUtils.GetInt32(hashtable, "xp", 0);
		heroData.quality = (HeroQuality)MiniJSONUtils.GetInt32(hashtable, "quality", 0);
		heroData.nameId = MiniJSONUtils.GetInt32(hashtable, "nameId", 0);
		heroData.killCount = MiniJSONUtils.GetInt32(hashtable, "killCount", 0);
		heroData.shiny = MiniJSONUtils.GetBool(hashtable, "shiny", false);
		heroData.personality = (HeroPersonality)MiniJSONUtils.GetInt32(hashtable, "personality", 0);
		// The rune list is given null as its fallback, while the skill list is given an empty
		// ArrayList.
		heroData.equippedRunes = EquippedRuneData.FromJsonArray(MiniJSONUtils.GetArrayList(hashtable, "equippedRunes", null));
		heroData.skillLevels = HeroSkillLevel.FromJsonArray(MiniJSONUtils.GetArrayList(hashtable, "skillLevels", new ArrayList()));
		if (MasterList<AvatarMasterList, AvatarEntry>.Instance.GetEntryById(heroData.AvatarId) == null)
		{
			Debug.LogWarning("HeroData.FromJson(): Missing avatarId " + heroData.AvatarId + " in avatar master list, using generic");
			heroData.avatarId = "generic-blue";
		}
		return heroData;
	}
	/// <summary>
	/// Elements that are not Hashtables are skipped; input that is not an ArrayList returns null.
	/// </summary>
	public static HeroData[] FromJsonArray(object jsonObj)
	{
		if (!(jsonObj is ArrayList))
		{
			return null;
		}
		ArrayList arrayList = (ArrayList)jsonObj;
		List<HeroData> list = new List<HeroData>();
		for (int i = 0; i < arrayList.Count; i++)
		{
			HeroData heroData = HeroData.FromJson(arrayList[i]);
			if (heroData != null)
			{
				list.Add(heroData);
			}
		}
		return list.ToArray();
	}
	public Hashtable ToJson()
	{
		Hashtable hashtable = new Hashtable();
		this.ToJson(hashtable);
		return hashtable;
	}
	/// <summary>
	/// Writes only the scalar fields into the supplied table; runes, skill levels and squad are not
	/// written.
	/// </summary>
	public void ToJson(Hashtable ht)
	{
		MiniJSONUtils.SetInt32(ht, "id", this.id);
		MiniJSONUtils.SetString(ht, "avatarId", this.avatarId);
		MiniJSONUtils.SetInt32(ht, "level", this.level);
		MiniJSONUtils.SetInt32(ht, "xp", this.xp);
		MiniJSONUtils.SetInt32(ht, "quality", (int)this.quality);
		MiniJSONUtils.SetInt32(ht, "nameId", this.nameId);
		MiniJSONUtils.SetInt32(ht, "killCount", this.killCount);
		MiniJSONUtils.SetBool(ht, "shiny", this.shiny);
		MiniJSONUtils.SetInt32(ht, "personality", (int)this.personality);
	}
	/// <summary>
	/// Because this goes through ToJson and FromJson, the copy has no squad, and its runes and
	/// skill levels are not copied from this hero.
	/// </summary>
	public HeroData Clone()
	{
		return HeroData.FromJson(this.ToJson());
	}
	public void SetId(int id)
	{
		this.id = id;
	}
	public void SetAvatar(AvatarEntry avatar)
	{
		this.avatarId = avatar.Id;
	}
	public void SetAvatarId(string id)
	{
		this.avatarId = id;
	}
	public void SetNameId(int id)
	{
		this.nameId = id;
	}
	public void SetQuality(HeroQuality quality)
	{
		this.quality = quality;
	}
	public void SetPersonality(HeroPersonality personality)
	{
		this.personality = personality;
	}
	public void SetShiny(bool shiny)
	{
		this.shiny = shiny;
	}
	public void SetLevel(int level)
	{
		this.level = level;
	}
	public void SetXp(int xp)
	{
		this.xp = xp;
	}
	public void SetSquad(SquadData squad)
	{
		this.squad = squad;
	}
	public int GetTotalXp()
	{
		return MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetTotalXp(this.xp, this.quality, this.level);
	}
	public int GetSacrificeXp()
	{
		return MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetEntryByQualityAndLevel(this.quality, this.level).SacrificeXp;
	}
	/// <summary>
	/// Caps the gain first, then converts xp into levels: each pass subtracts the current level's
	/// NextLevelXp and raises level by one until the remainder falls short of the threshold. At max
	/// level, xp is pinned to that level's NextLevelXp instead of carrying over. Example: level 2
	/// needs 100, xp is 30 and the gain is 90, giving 120, then level 3 with 20 xp left if level 3
	/// needs more than 20.
	/// </summary>
	public void AddXp(int wonXp)
	{
		wonXp = this.CapXpToAdd(wonXp);
		if (wonXp > 0)
		{
			this.xp += wonXp;
			int maxLevel = MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetMaxLevel(this.quality);
			while (this.level <= maxLevel)
			{
				int nextLevelXp = MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetEntryByQualityAndLevel(this.quality, this.level).NextLevelXp;
				if (this.xp < nextLevelXp)
				{
					break;
				}
				if (this.level == maxLevel)
				{
					this.xp = nextLevelXp;
					break;
				}
				this.xp -= nextLevelXp;
				this.level++;
			}
		}
	}
	/// <summary>
	/// The level table caps the gain from quality, level and current xp; this overload discards the
	/// projected level and xp.
	/// </summary>
	public int CapXpToAdd(int wonXp)
	{
		return this.CapXpToAdd(wonXp, out _, out _);
	}
	public int CapXpToAdd(int wonXp, out int newLevel, out int newXp)
	{
		return MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.CapXpToAdd(this.quality, this.level, this.xp, wonXp, out newLevel, out newXp);
	}
	/// <summary>
	/// Changes only the avatar id, so level, xp and quality carry over to the awakened avatar.
	/// </summary>
	public void Awake(string awakenId)
	{
		this.avatarId = awakenId;
	}
	/// <summary>
	/// On the evolve path, quality goes up by one and level and xp reset to 0 only when the hero is
	/// maxed, a higher quality exists and the sources match exactly; otherwise nothing changes. The
	/// other path converts the sources into xp. Neither path removes the source heroes.
	/// </summary>
	public void Powerup(HeroData[] sourceHeroes, bool evolve)
	{
		if (evolve)
		{
			if (this.IsMaxed && this.HasNextQuality && this.CanEvolveFromHeroes(sourceHeroes))
			{
				this.quality++;
				this.level = 0;
				this.xp = 0;
			}
		}
		else
		{
			this.AddXp(this.GetPowerupXp(sourceHeroes));
		}
	}
	/// <summary>
	/// Adds up each source's sacrifice xp for its own quality and level, scaled by a percent taken
	/// from the source avatar and this hero's faction. Example: 250 xp at 40% gives 100. A
	/// non-empty list gives at least 1 before the cap, which may still lower it.
	/// </summary>
	public int GetPowerupXp(HeroData[] sourceHeroes)
	{
		if (sourceHeroes.Length == 0)
		{
			return 0;
		}
		int totalXp = 0;
		string factionType = this.Parameters.FactionType;
		for (int i = 0; i < sourceHeroes.Length; i++)
		{
			int sacrificeXp = sourceHeroes[i].GetSacrificeXp();
			int sacrificePercentByTargetFaction = MasterList<AvatarSacrificeExperienceMasterList, AvatarSacrificeExperienceEntry>.Instance.GetSacrificePercentByTargetFaction(sourceHeroes[i].AvatarId, factionType);
			// Integer division happens per source, so truncation losses add up across several
			// sources.
			sacrificeXp = sacrificeXp * sacrificePercentByTargetFaction / 100;
			totalXp += sacrificeXp;
		}
		if (totalXp < 1)
		{
			totalXp = 1;
		}
		totalXp = this.CapXpToAdd(totalXp);
		return totalXp;
	}
	/// <summary>
	/// Each call adds between 0 and 5 kills: a call with 8 adds 5, and a negative amount adds
	/// nothing.
	/// </summary>
	public void IncreaseKillCount(int amount)
	{
		if (amount < 0)
		{
			amount = 0;
		}
		else if (amount > 5)
		{
			amount = 5;
		}
		this.killCount += amount;
	}
	/// <summary>
	/// Each hero becomes a key of avatarId, underscore and quality integer, with level as the
	/// value; BuildHeroesTemplate reverses this. Id, xp, personality, shiny and runes are left out.
	/// </summary>
	public static KeyValueCollection EncodeHeroesToKeyValueCollection(HeroData[] heroes)
	{
		KeyValueCollection keyValueCollection = new KeyValueCollection();
		for (int i = 0; i < heroes.Length; i++)
		{
			HeroData heroData = heroes[i];
			KeyValue value = new KeyValue
			{
				Value = heroData.level,
				Key = heroData.avatarId + "_" + (int)heroData.quality
			};
			keyValueCollection.Add(value);
		}
		return keyValueCollection;
	}
	/// <summary>
	/// Rebuilds heroes with id -1 from the key/value form, keeping only avatar, level and quality.
	/// </summary>
	public static HeroData[] BuildHeroesTemplate(KeyValueCollection kvCollection)
	{
		HeroData[] heroes = new HeroData[kvCollection.Values.Count];
		for (int i = 0; i < kvCollection.Values.Count; i++)
		{
			string avatarId = kvCollection.Values[i].Key;
			int level = kvCollection.Values[i].Value;
			int qualityIndex = -1;
			// Only an underscore after position 0 counts as a separator. The avatar id ends at the
			// first underscore, and the next part must parse as an integer, or int.Parse throws.
			if (avatarId.IndexOf('_') > 0)
			{
				string[] idParts = avatarId.Split(new char[]
				{
					'_'
				});
				avatarId = idParts[0];
				qualityIndex = int.Parse(idParts[1]);
			}
			else
			{
				// A key with no quality part uses the avatar's natural quality; an unknown avatar
				// leaves the index at -1.
				AvatarEntry entryById = MasterList<AvatarMasterList, AvatarEntry>.Instance.GetEntryById(avatarId);
				if (entryById != null)
				{
					qualityIndex = (int)entryById.NaturalQuality;
				}
			}
			HeroData heroData = new HeroData(-1);
			heroData.SetAvatarId(avatarId);
			heroData.SetLevel(level);
			// Values at or past COUNT become Quality6, and negative values such as -1 become
			// Quality1.
			if (qualityIndex >= (int)HeroQuality.COUNT)
			{
				qualityIndex = (int)HeroQuality.Quality6;
			}
			if (qualityIndex >= 0)
			{
				heroData.SetQuality((HeroQuality)qualityIndex);
			}
			else
			{
				heroData.SetQuality(HeroQuality.Quality1);
			}
			heroes[i] = heroData;
		}
		return heroes;
	}
	/// <summary>
	/// Qualities 4 to 6 reuse the quality 3 sage text.
	/// </summary>
	public static string GetQualitySageName(HeroQuality heroQuality)
	{
		switch (heroQuality)
		{
		case HeroQuality.Quality1:
			return GUI3DLocalization.Instance.GetText("Texts", "SageQuality1", string.Empty);
		case HeroQuality.Quality2:
			return GUI3DLocalization.Instance.GetText("Texts", "SageQuality2", string.Empty);
		case HeroQuality.Quality3:
			return GUI3DLocalization.Instance.GetText("Texts", "SageQuality3", string.Empty);
		case HeroQuality.Quality4:
			return GUI3DLocalization.Instance.GetText("Texts", "SageQuality3", string.Empty);
		case HeroQuality.Quality5:
			return GUI3DLocalization.Instance.GetText("Texts", "SageQuality3", string.Empty);
		case HeroQuality.Quality6:
			return GUI3DLocalization.Instance.GetText("Texts", "SageQuality3", string.Empty);
		// Values outside the six qualities give an empty string.
		default:
			return string.Empty;
		}
	}
	/// <summary>
	/// Each quality has its own text key; any other value returns an empty string.
	/// </summary>
	public static string GetQualityHeroName(HeroQuality heroQuality)
	{
		switch (heroQuality)
		{
		case HeroQuality.Quality1:
			return GUI3DLocalization.Instance.GetText("Texts", "HeroQuality1", string.Empty);
		case HeroQuality.Quality2:
			return GUI3DLocalization.Instance.GetText("Texts", "HeroQuality2", string.Empty);
		case HeroQuality.Quality3:
			return GUI3DLocalization.Instance.GetText("Texts", "HeroQuality3", string.Empty);
		case HeroQuality.Quality4:
			return GUI3DLocalization.Instance.GetText("Texts", "HeroQuality4", string.Empty);
		case HeroQuality.Quality5:
			return GUI3DLocalization.Instance.GetText("Texts", "HeroQuality5", string.Empty);
		case HeroQuality.Quality6:
			return GUI3DLocalization.Instance.GetText("Texts", "HeroQuality6", string.Empty);
		default:
			return string.Empty;
		}
	}
	/// <summary>
	/// Goes through the same capped levelling as any other xp gain.
	/// </summary>
	public void AddTrainingXp(int xp)
	{
		this.AddXp(xp);
	}
	/// <summary>
	/// Integer average truncated toward zero: levels 3, 4 and 4 give 3. An empty list returns 0
	/// rather than dividing by zero.
	/// </summary>
	public static int GetAverageLevel(List<HeroData> heroes)
	{
		if (heroes.Count == 0)
		{
			return 0;
		}
		int levelSum = 0;
		for (int i = 0; i < heroes.Count; i++)
		{
			levelSum += heroes[i].level;
		}
		return levelSum / heroes.Count;
	}
	/// <summary>
	/// Returns the first rune in the slot, or null when nothing is equipped there.
	/// </summary>
	public EquippedRuneData GetEquippedRuneAtSlot(int slot)
	{
		if (this.equippedRunes == null)
		{
			return null;
		}
		for (int i = 0; i < this.equippedRunes.Count; i++)
		{
			if (this.equippedRunes[i].slot == slot)
			{
				return this.equippedRunes[i];
			}
		}
		return null;
	}
	public EquippedRuneData GetEquippedRuneById(int runeId)
	{
		if (this.equippedRunes == null)
		{
			return null;
		}
		for (int i = 0; i < this.equippedRunes.Count; i++)
		{
			if (this.equippedRunes[i].runeId == runeId)
			{
				return this.equippedRunes[i];
			}
		}
		return null;
	}
	/// <summary>
	/// Keeps at most one rune per slot by removing the rune currently in rune.slot before adding
	/// the new one.
	/// </summary>
	public void EquipRune(RuneData rune)
	{
		if (this.equippedRunes == null)
		{
			this.equippedRunes = new List<EquippedRuneData>();
		}
		EquippedRuneData equippedRuneAtSlot = this.GetEquippedRuneAtSlot(rune.slot);
		if (equippedRuneAtSlot != null)
		{
			this.equippedRunes.Remove(equippedRuneAtSlot);
		}
		this.equippedRunes.Add(new EquippedRuneData(rune.slot, rune.Id));
	}
	/// <summary>
	/// Expects a non-null rune list. Removes the entry by rune id, then restores the
	/// null-when-empty rule.
	/// </summary>
	public void UnequipRune(RuneData rune)
	{
		EquippedRuneData equippedRuneById = this.GetEquippedRuneById(rune.Id);
		this.equippedRunes.Remove(equippedRuneById);
		if (this.equippedRunes.Count == 0)
		{
			this.equippedRunes = null;
		}
	}
	/// <summary>
	/// Same as the overload above, but finds the entry by slot.
	/// </summary>
	public void UnequipRune(int slot)
	{
		EquippedRuneData equippedRuneAtSlot = this.GetEquippedRuneAtSlot(slot);
		this.equippedRunes.Remove(equippedRuneAtSlot);
		if (this.equippedRunes.Count == 0)
		{
			this.equippedRunes = null;
		}
	}
	public bool HasRuneEquipped(RuneData rune)
	{
		if (this.equippedRunes == null)
		{
			return false;
		}
		for (int i = 0; i < this.equippedRunes.Count; i++)
		{
			if (this.equippedRunes[i].runeId == rune.Id)
			{
				return true;
			}
		}
		return false;
	}
	public void RemoveAllRunes()
	{
		this.equippedRunes = null;
	}
	/// <summary>
	/// Counts equipped runes per set id through the squad, then adds one RuneSetEntry for each full
	/// group of RequiredCount. Example: 5 runes of a set needing 2 give 2 entries. Returns null,
	/// not an empty list, when nothing is equipped or no set is complete.
	/// </summary>
	public List<RuneSetEntry> GetActiveRuneSets(SquadData squad)
	{
		if (this.equippedRunes == null)
		{
			return null;
		}
		List<RuneSetEntry> activeSets = null;
		Dictionary<string, int> equippedCountBySet = new Dictionary<string, int>();
		for (int i = 0; i < this.EquippedRunes.Count; i++)
		{
			RuneData runeById = squad.GetRuneById(this.EquippedRunes[i].runeId);
			if (!equippedCountBySet.ContainsKey(runeById.runeSet))
			{
				equippedCountBySet.Add(runeById.runeSet, 0);
			}
			equippedCountBySet[runeById.runeSet]++;
		}
		foreach (var setCount in equippedCountBySet)
		{
			RuneSetEntry entryById = MasterList<RuneSetMasterList, RuneSetEntry>.Instance.GetEntryById(setCount.Key);
			int completeSets = setCount.Value / entryById.RequiredCount;
			for (int j = 0; j < completeSets; j++)
			{
				if (activeSets == null)
				{
					activeSets = new List<RuneSetEntry>();
				}
				activeSets.Add(entryById);
			}
		}
		return activeSets;
	}
	/// <summary>
	/// Expects a non-null rune list, which GetHeroStat checks before calling. Collects each rune's
	/// own modifiers, plus one modifier for each active set that has a stat increment.
	/// </summary>
	public List<RuneAttributeModifier> GetAllRuneAttributeModifiers(SquadData squad)
	{
		List<RuneAttributeModifier> list = new List<RuneAttributeModifier>();
		for (int i = 0; i < this.equippedRunes.Count; i++)
		{
			RuneData runeById = squad.GetRuneById(this.equippedRunes[i].runeId);
			list.AddRange(runeById.GetAllAttributesModifiers());
		}
		List<RuneSetEntry> activeRuneSets = this.GetActiveRuneSets(squad);
		if (activeRuneSets != null)
		{
			for (int j = 0; j < activeRuneSets.Count; j++)
			{
				if (activeRuneSets[j].HasStatIncrement)
				{
					// The set's modifierType is cast directly into the battle simulation's enum,
					// so both must use the same numeric values.
					RuneAttributeModifier item = new RuneAttributeModifier(activeRuneSets[j].StatId, activeRuneSets[j].Value, (TurnBattleSimulation.AttributeModifierType)activeRuneSets[j].modifierType);
					list.Add(item);
				}
			}
		}
		return list;
	}
	/// <summary>
	/// Updates the first entry with this skill id, or appends a new one if there is none.
	/// </summary>
	public void SetSkillLevel(string skillId, int level)
	{
		if (this.skillLevels == null)
		{
			this.skillLevels = new List<HeroSkillLevel>();
		}
		bool found = false;
		for (int i = 0; i < this.skillLevels.Count; i++)
		{
			if (this.skillLevels[i].skillId == skillId)
			{
				found = true;
				this.skillLevels[i].level = level;
				break;
			}
		}
		if (!found)
		{
			HeroSkillLevel heroSkillLevel = new HeroSkillLevel();
			heroSkillLevel.skillId = skillId;
			heroSkillLevel.level = level;
			this.skillLevels.Add(heroSkillLevel);
		}
	}
	public int GetSkillLevel(string skillId)
	{
		if (this.skillLevels != null)
		{
			for (int i = 0; i < this.skillLevels.Count; i++)
			{
				if (this.skillLevels[i].skillId == skillId)
				{
					return this.skillLevels[i].level;
				}
			}
		}
		return 0;
	}
	/// <summary>
	/// Can preview a changed hero: levelDelta and qualityDelta shift the lookup, and awakened uses
	/// the awakened avatar's base values when one exists. The level is capped by the max level of
	/// the current quality, not the shifted one, and the shifted quality is capped at Quality6.
	/// </summary>
	public int GetHeroStat(HeroStat stat, bool includeRunes = false, SquadData squad = null, int levelDelta = 0, int qualityDelta = 0, bool awakened = false)
	{
		int cappedLevel = this.level + levelDelta;
		HeroQuality heroQuality = this.quality + qualityDelta;
		if (heroQuality >= HeroQuality.COUNT)
		{
			heroQuality = HeroQuality.Quality6;
		}
		if (cappedLevel > MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetMaxLevel(this.quality))
		{
			cappedLevel = MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetMaxLevel(this.quality);
		}
		AvatarLevelParametersEntry entryByQualityAndLevel = MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetEntryByQualityAndLevel(heroQuality, cappedLevel);
		AvatarEntry avatarEntry;
		if (awakened && this.Parameters.AwakenAvatarEntry != null)
		{
			avatarEntry = this.Parameters.AwakenAvatarEntry;
		}
		else
		{
			avatarEntry = this.Parameters;
		}
		int statValue = 0;
		switch (stat)
		{
		case HeroStat.Health:
			// Each multiplier is a percentage applied with integer division in turn. Example: base
			// 1000 with level multiplier 150 gives 1500, then personality 110 gives 1650.
			statValue = avatarEntry.Health * entryByQualityAndLevel.HealthMultiplier / 100 * this.PersonalityParameters.HealthMultiplier / 100;
			break;
		case HeroStat.Damage:
			statValue = avatarEntry.Damage * entryByQualityAndLevel.DamageMultiplier / 100 * this.PersonalityParameters.DamageMultiplier / 100;
			break;
		case HeroStat.Defense:
			statValue = avatarEntry.Defense * entryByQualityAndLevel.DefenseMultiplier / 100 * this.PersonalityParameters.DefenseMultiplier / 100;
			break;
		case HeroStat.Speed:
			statValue = avatarEntry.Speed * entryByQualityAndLevel.SpeedMultiplier / 100 * this.PersonalityParameters.SpeedMultiplier / 100;
			break;
		case HeroStat.CriticalChance:
			// Critical stats skip the level table and use only the personality percentage.
			statValue = avatarEntry.CriticalChance * this.PersonalityParameters.CriticalChanceMultiplier / 100;
			break;
		case HeroStat.CriticalDamage:
			statValue = avatarEntry.CriticalDamage * this.PersonalityParameters.CriticalDamageMultiplier / 100;
			break;
		}
		// Runes count only when requested, when at least one rune is equipped, and when a squad is
		// given to resolve rune ids.
		if (includeRunes && this.equippedRunes != null && this.equippedRunes.Count > 0)
		{
			if (squad != null)
			{
				int flatBonus = 0;
				// Percent modifiers add onto a base of 100, so +20 and +10 give 130%.
				int percentBonus = 100;
				if (this.equippedRunes != null)
				{
					List<RuneAttributeModifier> allRuneAttributeModifiers = this.GetAllRuneAttributeModifiers(squad);
					for (int i = 0; i < allRuneAttributeModifiers.Count; i++)
					{
						if (AttributeMasterList.IsAttributeIdAHeroStat(allRuneAttributeModifiers[i].attributeId))
						{
							HeroStat heroStatFromAttributeId = AttributeMasterList.GetHeroStatFromAttributeId(allRuneAttributeModifiers[i].attributeId);
							if (heroStatFromAttributeId == stat)
							{
								TurnBattleSimulation.AttributeModifierType modifierType = allRuneAttributeModifiers[i].modifierType;
								int value = allRuneAttributeModifiers[i].value;
								if (modifierType == TurnBattleSimulation.AttributeModifierType.Flat)
								{
									flatBonus += value;
								}
								else if (modifierType == TurnBattleSimulation.AttributeModifierType.Percent)
								{
									percentBonus += value;
								}
							}
						}
					}
				}
				AttributeEntry entryByStatType = MasterList<AttributeMasterList, AttributeEntry>.Instance.GetEntryByStatType(stat);
				// The order is: add the flat bonus, clamp to the attribute's range, scale by the
				// percent (floored at 0), then clamp again. Example: 1650 plus 50 flat gives 1700,
				// and at 130% that becomes 2210 before the final clamp.
				statValue += flatBonus;
				statValue = Mathf.Clamp(statValue, entryByStatType.MinValue, entryByStatType.MaxValue);
				if (percentBonus < 0)
				{
					percentBonus = 0;
				}
				statValue = statValue * percentBonus / 100;
				statValue = Mathf.Clamp(statValue, entryByStatType.MinValue, entryByStatType.MaxValue);
			}
			else
			{
				Debug.LogWarning("HeroData.GetHeroStat(): Runes not included, squad was null");
			}
		}
		return statValue;
	}
	/// <summary>
	/// Resolves equipped rune ids through the squad; with no runes equipped, the rating is computed
	/// without runes.
	/// </summary>
	public long GetPowerRating(SquadData squadData)
	{
		if (this.equippedRunes != null)
		{
			List<RuneData> list = new List<RuneData>();
			for (int i = 0; i < this.equippedRunes.Count; i++)
			{
				RuneData runeById = squadData.GetRuneById(this.equippedRunes[i].runeId);
				list.Add(runeById);
			}
			return this.CalculatePowerRating(list.ToArray());
		}
		return this.CalculatePowerRating(null);
	}
	public long GetPowerRating(FriendData friendData)
	{
		return this.CalculatePowerRating(friendData.heroRunes);
	}
	/// <summary>
	/// Multiplies the base rating by (level+1) and by (quality+1). Each skill adds (skillLevel+1)²
	/// × base / 50, each non-null rune adds (level+1)² × base × (quality+1) / 75, and awakened
	/// avatars then get ×1.3. Example: base 100, level 9, quality value 2 gives 3000, and a level 4
	/// skill adds 50.
	/// </summary>
	public long CalculatePowerRating(RuneData[] runes)
	{
		long basePowerRating = this.Parameters.PowerRating;
		long rating = basePowerRating * (this.level + 1);
		rating *= (int)this.quality + 1;
		for (int i = 0; i < this.Parameters.AllSkills.Count; i++)
		{
			int skillFactor = this.GetSkillLevel(this.Parameters.AllSkills[i].Id) + 1;
			rating += skillFactor * skillFactor * basePowerRating / 50L;
		}
		if (runes != null)
		{
			for (int j = 0; j < runes.Length; j++)
			{
				RuneData runeData = runes[j];
				if (runeData != null)
				{
					int runeFactor = runeData.level + 1;
					rating += runeFactor * runeFactor * basePowerRating * (runeData.quality + 1) / 75L;
				}
			}
		}
		// The bonus is applied last and truncates: 3050 becomes 3965.
		if (this.Parameters.IsAwaken)
		{
			rating = rating * 130L / 100L;
		}
		return rating;
	}
	/// <summary>
	/// Sorts a copy, so the caller's list keeps its order; a type with no case returns the copy
	/// unsorted. List.Sort is not stable, so heroes that compare equal may swap places.
	/// </summary>
	public static List<HeroData> SortHeroes(List<HeroData> heroes, SortingHeroesTypes type)
	{
		List<HeroData> list = new List<HeroData>(heroes);
		switch (type)
		{
		case SortingHeroesTypes.Quality:
			list.Sort(new HeroDataQualityComparer());
			break;
		case SortingHeroesTypes.PowerRating:
			list.Sort(new HeroDataPowerRatingComparer());
			break;
		case SortingHeroesTypes.Faction:
			list.Sort(new HeroDataFactionComparer());
			break;
		}
		return list;
	}
}
