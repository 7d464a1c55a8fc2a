/*
 * Holds one player's roster: heroes, the heroes in training slots, owned runes, barracks capacity
 * and a representative hero. New heroes and runes get ids one above the current maximum, and each
 * hero added is linked back to this squad through SetSquad. Capacity levels, hero XP limits and
 * hero names are looked up in master lists. FromJson rebuilds a squad from MiniJSON data,
 * GetCopyToBattle builds a squad from selected hero ids, and EncodeDeploySquadData writes the
 * roster as a compact string.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SquadData {
	
	public const string DEFAULT_GUEST_NAME = "Guest";
	public const int MAX_TRAINING_HEROES = 3;

	private string playerId = string.Empty;
	private string name = string.Empty;
	private string portraitId = string.Empty;
	private int capacityLevel = 0;
	/// <summary>
	/// The hero limit checked by CanAddHero and CanAddHeroes; it is set from the capacity level
	/// entry or loaded directly from JSON.
	/// </summary>
	private int barracksCapacity;
	
	private List<HeroData> heroes = new List<HeroData>();
	private List<TrainingHeroData> trainingHeroes = new List<TrainingHeroData>();
	private List<RuneData> runes = new List<RuneData>();

	/// <summary>
	/// -1 means no hero is chosen, and GetRepresentativeHero then falls back to the first hero.
	/// </summary>
	private int representativeHeroId = -1;
	
	public SquadData() {
	}

	/// <summary>
	/// Static, so one list is shared by every SquadData.
	/// </summary>
	static List<TurnBattleSimulation.AttributeModifier> tmpModifiers = new List<TurnBattleSimulation.AttributeModifier>();
	
	public List<HeroData> Heroes {
		get { return heroes; }
	}

	/// <summary>
	/// Returns a new list on each read, so changes made to it do not touch the squad.
	/// </summary>
	public List<HeroData> UsableHeroes {
		get { return heroes.FindAll(x => x.IsUsable); }
	}
	
	public List<TrainingHeroData> TrainingHeroes {
		get { return trainingHeroes; }
	}

	public int UsableHeroesCount {
		get {
			int heroCount = 0;
			for (int i = 0; i < heroes.Count; i++) {
				// Counts only usable heroes (SacrificeType None, as HeroData.IsUsable); SagesCount
				// counts the rest, so the two add up to Heroes.Count.
				if (MasterList<AvatarMasterList, AvatarEntry>.Instance.GetEntryById(heroes[i].AvatarId).SacrificeType == SacrificeType.None) {
					heroCount++;
				}
			}
			return heroCount;
		}
	}

	public List<RuneData> Runes {
		get { return runes; }
	}

	/// <summary>
	/// Counts heroes whose avatar has a sacrifice type; each read looks up every hero's avatar
	/// entry.
	/// </summary>
	public int SagesCount {
		get {
			int count = 0;
			for (int i = 0; i < heroes.Count; i++) {
				if (MasterList<AvatarMasterList, AvatarEntry>.Instance.GetEntryById(heroes[i].AvatarId).SacrificeType != SacrificeType.None) {
					count++;
				}
			}
			return count;
		}
	}
	
	public int BarracksCapacity {
		get { return barracksCapacity; }
		set { barracksCapacity = value; }
	}

	public int CapacityLevel {
		get { return capacityLevel; }
	}

	public HeroData GetHeroById(int id) {
		for (int i = 0; i < heroes.Count; i++) {
			if (heroes[i].Id == id) {
				return heroes[i];
			}
		}
		return null;
	}

	public string PlayerId {
		get { 
			return playerId; 
		}
		set {
			playerId = value;
		}
	}

	public string Name {
		get { 
			return name; 
		}
		set { 
			//Remove ';' characters because we are using it for string splitting, will result in crash when using the string
			name = value.Replace(';', ' '); 
        }
	}

	public string PortraitId {
		get { 
			return portraitId; 
		}
		set {
			portraitId = value;
		}
	}

	/// <summary>
	/// True while the master list has an entry for the next level.
	/// </summary>
	public bool CanLevelUpCapacity {
		get {
			return MasterList<SquadCapacityLevelMasterList, SquadCapacityLevelEntry>.Instance.GetEntryByLevel(this.capacityLevel+1) != null;
		}
	}

	public void LevelUpCapacity() {
		if (this.CanLevelUpCapacity) {
			SetCapacityLevel(this.capacityLevel + 1);
		}
	}

	/// <summary>
	/// Sets both the level and the barracks capacity from that level's entry.
	/// </summary>
	public void SetCapacityLevel(int level) {		
		SquadCapacityLevelEntry entry = MasterList<SquadCapacityLevelMasterList, SquadCapacityLevelEntry>.Instance.GetEntryByLevel(level);
		if (entry == null) {
			Debug.LogError("Invalid squad capacity level " + level);
		}
		this.capacityLevel = level;
		this.barracksCapacity = entry.Capacity;
	}
	
	/// <summary>
	/// Heroes named in the response but absent from the squad are skipped.
	/// </summary>
	public void UpdateFromBattleResultResponse(UpdateBattleDataResultResponse response) {
		for (int i = 0; i < response.wonXpByHero.Length; i++) {
			UpdateBattleDataResultResponseWonHeroXp pair = response.wonXpByHero[i];
			var hero = GetHeroById(pair.heroId);
			if (hero != null) {    
				hero.AddXp(pair.wonXp);
			}
		}
	}

	/// <summary>
	/// For example, with capacity 10, a squad of 9 heroes allows one more and a squad of 10 does
	/// not.
	/// </summary>
	public bool CanAddHero() {
		return this.heroes.Count + 1 <= this.BarracksCapacity;
	}

	/// <summary>
	/// A count of 0 is always allowed, even when the squad is already over capacity.
	/// </summary>
	public bool CanAddHeroes(int count) {
		if (count == 0) {
			return true;
		}
		return this.heroes.Count + count <= this.BarracksCapacity;
	}

	//Add a hero that's based off a template hero object
	public HeroData AddHeroFromTemplate(HeroData heroTemplate, bool validateCapacity) {
		// AddHero returns null when the barracks are full and validateCapacity is true, and null
		// is then returned here.
		HeroData newHero = this.AddHero(validateCapacity, heroTemplate.AvatarId);
		if (newHero == null) {
			return null;
		}
		// The AvatarId was also passed to AddHero as the collection id, which records it in the
		// player's collection when this is the player's own squad.
		newHero.SetAvatarId(heroTemplate.AvatarId);
		newHero.SetLevel(heroTemplate.Level);
		newHero.SetQuality(heroTemplate.Quality);
		// Runs after the id and avatar are set, because it uses the new hero's id and its
		// parameters' name type.
		newHero.SetNameId(this.GetNextNameId(newHero.Id, newHero.Parameters.NameType));
		newHero.SetShiny(heroTemplate.Shiny);
		newHero.SetPersonality(heroTemplate.Personality);
		// Below the quality's max level, XP is capped one short of the next level's threshold:
		// with NextLevelXp 500, 700 XP becomes 499. At max level XP is reset to 0.
		if (newHero.Level < MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetMaxLevel(newHero.Quality)) {
			newHero.SetXp(System.Math.Min(newHero.Xp, (MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetEntryByQualityAndLevel(newHero.Quality, newHero.Level).NextLevelXp) - 1));
		}
		else {
			newHero.SetXp(0);
		}
		return newHero;
	}

	public HeroData addHeroFromHeroPrize(HeroPrizeData heroPrizeData){
		// Capacity is not checked here, so a prize hero is added even when the barracks are full.
		// XP is then capped in the same way as in AddHeroFromTemplate.
		HeroData newHero = this.AddHero(false, heroPrizeData.AvatarId);
		newHero.SetAvatarId(heroPrizeData.AvatarId);
		newHero.SetLevel(heroPrizeData.Level);
		newHero.SetQuality(heroPrizeData.Quality);
		newHero.SetNameId(this.GetNextNameId(newHero.Id, newHero.Parameters.NameType));
		newHero.SetShiny(heroPrizeData.Shiny);
		newHero.SetPersonality(heroPrizeData.Personality);
		if (newHero.Level < MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetMaxLevel(newHero.Quality)) {
			newHero.SetXp(System.Math.Min(newHero.Xp, (MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetEntryByQualityAndLevel(newHero.Quality, newHero.Level).NextLevelXp) - 1));
		} else {
			newHero.SetXp(0);
		}
		return newHero;
	}

	public int GetNextNameId(int heroId, HeroNameType heroNameType) {
		int nextNameId = -1;
		int[] sortedNameIds = new int[this.heroes.Count];
		for(int i = 0; i < this.heroes.Count; i++) {
			sortedNameIds[i] = this.heroes[i].NameId;
		}
		Array.Sort(sortedNameIds);
		List<int> validNames = MasterList<HeroNameMasterList, HeroNameEntry>.Instance.GetNameIdsByNameType(heroNameType);

		// The first character of playerId, clamped to 0..255, shifts the index; an empty playerId
		// counts as 0.
		int playerIdInt = 0;
		if (!string.IsNullOrEmpty(this.playerId)) {
			playerIdInt = (int) this.playerId[0];
			if (playerIdInt < 0) {
				playerIdInt = 0;
			} else if (playerIdInt > 255) {
				playerIdInt = 255;
			}
		}

		// If the type has no names, this modulo throws DivideByZeroException.
		int indexOffset = (heroId + playerIdInt) % validNames.Count;

		for(int i = 0; i < validNames.Count; i++) {
			int testNameId = validNames[(i+indexOffset) % validNames.Count];
			if (!validNames.Contains(testNameId)) {
				nextNameId = testNameId;
				break;
			}
		}
		// The result is validNames[(heroId + playerIdInt) % count]: hero id 3, a playerId starting
		// with 'A' (65) and 10 names give index 68 % 10 = 8.
		nextNameId = validNames[(heroId + playerIdInt) % validNames.Count];

		return nextNameId;
	}
	
		
	//Add a hero with our defaults
	public void AddHero(HeroData hero, bool validateCapacity = true, string collectionId = "") {
		// A hero already in the list is ignored, so adding it twice has no effect. The hero is
		// linked to this squad before it is stored.
		if (!validateCapacity || CanAddHero()) {
			if (!heroes.Contains(hero)) {
				hero.SetSquad(this);
				heroes.Add(hero);
				// The collection is updated only for the current player's own squad, and only when
				// a collection id is given.
				if (GameData.Instance.PlayerData.SquadData == this && !string.IsNullOrEmpty(collectionId)) {
					GameData.Instance.PlayerData.Collection.Add(collectionId);
				}
			}
		}
	}
	
	//Add a full propery hero 
	public HeroData AddHero(bool validateCapacity = true, string collectionId = "") {
		// With validateCapacity false the hero is added regardless of capacity. When the barracks
		// are full it logs an error and returns null.
		if (!validateCapacity || CanAddHero()) {
			HeroData hero = new HeroData(GetNextHeroId());
			this.AddHero(hero, validateCapacity, collectionId);
			return hero;
		} else {
			Debug.LogError("Cannot add hero; barracks are full (" + this.BarracksCapacity + ")");
			return null;
		} 
	}

	/// <summary>
	/// One above the largest current id, starting at 1: ids 1, 4 and 2 give 5. Gaps left by removed
	/// heroes are not reused.
	/// </summary>
	private int GetNextHeroId() {
		int nextId = 1;
		for (int i = 0; i < heroes.Count; i++) {
			nextId = Math.Max(nextId, heroes[i].Id + 1);
		}
		return nextId;
	}

	public void RemoveHero(HeroData hero) {
		heroes.Remove(hero);
		// Clearing the id makes GetRepresentativeHero fall back to the first remaining hero.
		if (representativeHeroId == hero.Id) {
			representativeHeroId = -1;
		}
	}

	public void RemoveHeroByIndex(int idx) {
		RemoveHero(heroes[idx]);
	}

	public static SquadData FromJson(object jsonObj) {
		if (!(jsonObj is Hashtable)) {
			return null;
		}
		Hashtable json = (Hashtable) jsonObj;
		SquadData data = new SquadData();
		// Fields are assigned directly, bypassing the property setters, so the Name setter's ';'
		// replacement is not applied to loaded names. A missing name becomes "Default Name".
		data.playerId = MiniJSONUtils.GetString(json, "playerId", string.Empty);
		data.name = MiniJSONUtils.GetString(json, "name", "Default Name");
		data.portraitId = MiniJSONUtils.GetString(json, "portraitId", string.Empty);
		data.capacityLevel = MiniJSONUtils.GetInt32(json, "capacityLevel", 0);
		// A missing capacity falls back to GameConstants.BaseSquadCapacity; capacityLevel is read
		// separately and is not used to recompute it.
		data.BarracksCapacity = MiniJSONUtils.GetInt32(json, "barracksCapacity", GameConstants.BaseSquadCapacity);
		data.representativeHeroId = MiniJSONUtils.GetInt32(json, "representativeHeroId", -1);

		ArrayList trainingHeroesArray = MiniJSONUtils.GetArrayList(json, "trainingHeroes", new ArrayList());
		for (int i = 0; i < trainingHeroesArray.Count; i++) {
			TrainingHeroData trainingHeroData = TrainingHeroData.FromJson(trainingHeroesArray[i]);
			if (trainingHeroData != null) {
				data.trainingHeroes.Add(trainingHeroData);
			}
		}

		// Loaded heroes skip AddHero's capacity and duplicate checks but are still linked to this
		// squad.
		foreach (HeroData heroData in HeroData.FromJsonArray(MiniJSONUtils.GetArrayList(json, "heroes", new ArrayList()))) {
			heroData.SetSquad(data);
			data.heroes.Add(heroData);
		}

		ArrayList runesArray = MiniJSONUtils.GetArrayList(json, "runes", new ArrayList());
		for (int i = 0; i < runesArray.Count; i++) {
			RuneData runeData = RuneData.FromJson(runesArray[i]);
			if (runeData != null) {
				data.runes.Add(runeData);
			}
		}
		
		return data;
	}

	/// <summary>
	/// Each hero becomes "id,quality,level", joined by ';': heroes (1, quality 2, level 5) and (3,
	/// quality 1, level 10) give "1,2,5;3,1,10". An empty squad gives an empty string.
	/// </summary>
	public string EncodeDeploySquadData() {
		string serialized = string.Empty;
		List<HeroData> heroArray = Heroes;
		for (int i = 0; i < heroArray.Count; i++) {
			HeroData hero = heroArray[i];
			if (serialized != string.Empty) {
				serialized += ";";
			}
			serialized += string.Format("{0},{1},{2}", hero.Id, (int) hero.Quality, hero.Level);
		}
		return serialized;
	}
	
	public void PrintDebugInfo() {
		Debug.Log(string.Format("Squad Data Info -------------------------"));
		if (heroes != null) {
			Debug.Log(string.Format("Hero"));
			for (int i=0; i<heroes.Count; i++) {
				if (heroes[i] != null) {
					Debug.Log(string.Format("Hero {0} : AvatarId: {1}", i, heroes[i].AvatarId));
				}
				else {
					Debug.Log(string.Format("Hero {0}: null", i));
				}
			}
		} else {
			Debug.Log(string.Format("Hero: null"));
		}
		Debug.Log(string.Format("Squad Data Info END ---------------------"));
	}
	public void UpdateBarracksCapacity() {
	}
	public TurnBattleSimulation.AttributeModifiers GetAttributeModifiersFromGears(HeroData hero, bool includeGears = true) {
		tmpModifiers.Clear();
		
		return new TurnBattleSimulation.AttributeModifiers();
	}

	public void Clear() {
		this.heroes = new List<HeroData>();
		this.trainingHeroes = new List<TrainingHeroData>();
	}

	public void RemoveAllHeroes() {
		this.heroes = new List<HeroData>();
		this.trainingHeroes = new List<TrainingHeroData>();
	}

	
	/// <summary>
	/// Entries with a negative HeroId mark slots without a hero and never match.
	/// </summary>
	public bool IsTrainingHero(HeroData hero) {
		for (int i = 0; i < trainingHeroes.Count; i++) {
			if (trainingHeroes[i].HeroId >= 0 && trainingHeroes[i].HeroId == hero.Id) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns the first entry for the slot that holds a hero, or null if no such entry exists.
	/// </summary>
	public TrainingHeroData GetTrainingHeroDataBySlot(int slot) {
		for (int i = 0; i < trainingHeroes.Count; i++) {
			if (trainingHeroes[i].TrainingSlot == slot) {
				int heroId = trainingHeroes[i].HeroId;
				if (heroId >= 0) {
					return trainingHeroes[i];
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Runs the same search and resolves the result to the squad's HeroData; it also returns null
	/// if that id is no longer in the squad.
	/// </summary>
	public HeroData GetTrainingHeroBySlot(int slot) {
		for (int i = 0; i < trainingHeroes.Count; i++) {
			if (trainingHeroes[i].TrainingSlot == slot) {
				int heroId = trainingHeroes[i].HeroId;
				if (heroId >= 0) {
					return GetHeroById(trainingHeroes[i].HeroId);
				}
			}
		}
		return null;
	}
	
	public void AddTrainingHero(HeroData hero, int slot, int endTime) {
		// Ignored without notice when the hero is already training or the slot is outside 0 to
		// MAX_TRAINING_HEROES - 1.
		if (!IsTrainingHero(hero) && slot >= 0 && slot < MAX_TRAINING_HEROES) {
			TrainingHeroData trainingHero = new TrainingHeroData();
			trainingHero.HeroId = hero.Id;
			trainingHero.TrainingSlot = slot;
			trainingHero.EndTime = endTime;
			this.trainingHeroes.Add(trainingHero);
		}
	}
	
	/// <summary>
	/// Clears the training status of the given hero
	/// </summary>
	public void RemoveTrainingHero(HeroData hero) {
		// If several entries name the hero, only the last one is removed.
		int removeIndex = -1;
		for (int i = 0; i < trainingHeroes.Count; i++) {
			if (trainingHeroes[i].HeroId == hero.Id) {
				removeIndex = i;
			}
		}
		if (removeIndex >= 0) {
			trainingHeroes.RemoveAt(removeIndex);
		}
	}
	
	//Determine the next available rune id
	private int GetNextRuneId() {
		// Uses the same rule as hero ids: one above the largest rune id, or 1 when there are none.
		int nextId = 1;
		if (runes != null) {
			for (int i = 0; i < runes.Count; i++) {
				nextId = Math.Max(nextId, runes[i].Id + 1);
			}
		}
		return nextId;
	}
	
	public RuneData GetRuneById(int id) {
		for(int i = 0; i < runes.Count; i++) {
			if(runes[i].Id == id) {
				return runes[i];
			}
		}
		
		return null;
	}

	public void AddRune(RuneData rune) {
		// The rune's own id is overwritten with the next free id before the rune is stored.
		rune.SetId(GetNextRuneId());
		this.runes.Add(rune);
	}

	public void RemoveRune(int runeId) {
		RuneData runeData = GetRuneById(runeId);
		if(runeData != null) {
			
			// The rune is unequipped from its wearer first, so no hero keeps a reference to a
			// removed rune.
			HeroData hero = this.GetRuneOwner(runeData);
			if(hero != null) {
				hero.UnequipRune(runeData);
			}
			this.runes.Remove(runeData);
		}
	}

	public void RemoveAllRunes() {
		// Clears both the squad's list and every hero's equipped runes.
		this.runes.Clear();
		for(int i = 0; i < heroes.Count; i++) {
			heroes[i].RemoveAllRunes();
		}
	}
	
	public bool CanAddRune() {
		return this.runes.Count + 1 <= GameConstants.MaxRunes;
	}
	
	public bool CanAddRunes(int count) {
		return this.runes.Count + count <= GameConstants.MaxRunes;
	}
	
	
	
	public HeroData GetRuneOwner(RuneData rune) {
		for(int i = 0; i < heroes.Count; i++) {
			if(heroes[i].HasRuneEquipped(rune))
				return heroes[i];
		}
		return null;
	}
	
	public bool IsRuneEquipped(RuneData rune) {
		for(int i = 0; i < heroes.Count; i++) {
			if(heroes[i].HasRuneEquipped(rune)) {
				return true;
			}
		}
		return false;
	}
	
	public RuneData GetRuneForHeroBySlot(HeroData hero, int slot) {
		// A hero's slot stores only a rune id, which is resolved against this squad's runes. The
		// result is null for an empty slot or an id that is not found.
		if(hero.GetEquippedRuneAtSlot(slot) == null)
			return null;
		return this.GetRuneById(hero.GetEquippedRuneAtSlot(slot).runeId);
	}
	
	public long GetPowerRating() {
		// Sums the per-hero ratings into a long and passes this squad to each hero's calculation.
		long rating = 0;
		for (int i = 0; i < heroes.Count; i++) {
			rating += heroes[i].GetPowerRating(this);
		}
		return rating;
	}

	public void SetRepresentativeHeroId(int heroId) {
		// Ids not in the squad are ignored, and the previous choice is kept.
		if (GetHeroById(heroId) != null) {
			representativeHeroId = heroId;
		}
	}

	public HeroData GetRepresentativeHero() {
		HeroData heroData = GetHeroById(representativeHeroId);
		// Returns null only when the squad has no heroes.
		if (heroData == null && heroes.Count > 0) {
			heroData = heroes[0];
		}
		return heroData;
	}

	public SquadData GetCopyToBattle(int[] deployHeroesIds
	                                 , int serverTime) {
		// Holds only the listed heroes, in list order, together with their equipped runes; ids not
		// in this squad are skipped. The heroes are the same objects, not copies. Capacity,
		// portrait and training data are left at their defaults.
		SquadData copyToBattle = new SquadData();
		
		copyToBattle.playerId = this.playerId;
		copyToBattle.name = this.name;
		
		for (int i = 0; i < deployHeroesIds.Length; i++) {
			HeroData originalHeroData = GetHeroById(deployHeroesIds[i]);
			if (originalHeroData != null) {
				copyToBattle.heroes.Add(originalHeroData);
				
				if (originalHeroData.EquippedRunes != null) {
					for (int j = 0; j < originalHeroData.EquippedRunes.Count; j++) {
						RuneData currentRune = GetRuneById(originalHeroData.EquippedRunes[j].runeId);
						copyToBattle.runes.Add(currentRune);
					}
				}
			}
		}
		
		return copyToBattle;
	}

}
