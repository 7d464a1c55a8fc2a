/*
 * Defines single-player battles loaded from JSON and the enemy waves inside them. Each battle
 * reads up to ten Wave1..Wave10 strings into EnemiesWave objects, skipping empty ones, and ToJson
 * writes them back under the same keys. Unlock state and the previous or next battle come from
 * SinglePlayerMasterList's per-campaign, per-difficulty lists. Won reads the player's saved
 * progress, so these properties need the master lists and GameData to be ready. Enemy hero ids are
 * derived from the wave number and position, so GetHeroes and GetHeroesIds agree.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using Extensions;
using UnityEngine;

/// <summary>
/// Maps enemy keys of the form avatarId_quality to a level, together with the wave's number as read
/// from the WaveN key.
/// </summary>
public class EnemiesWave
{
	public KeyValueCollection Enemies;
	public int WaveNumber;

	public EnemiesWave(int waveNumber, List<HeroData> heroes)
	{
		this.WaveNumber = waveNumber;

		Enemies = new KeyValueCollection();

		for (int i = 0; i < heroes.Count; i++)
		{
			HeroData enemy = heroes[i];

			string avatarId = enemy.AvatarId;
			int level = enemy.Level;
			int quality = (int)enemy.Quality;

			// For example, avatar "orc" at quality 2 and level 7 adds "orc_2" mapped to 7. Two
			// heroes with the same avatar and quality produce the same key.
			Enemies.Add(avatarId + "_" + quality, level);
		}
	}

	public EnemiesWave(int waveNumber, KeyValueCollection enemies)
	{
		this.WaveNumber = waveNumber;
		// The collection is held by reference, not copied. Clone passes a cloned collection so the
		// copy does not share it.
		this.Enemies = enemies;
	}

	public HeroData[] GetHeroes()
	{
		HeroData[] heroes = HeroData.BuildHeroesTemplate(Enemies);

		for (int i = 0; i < heroes.Length; i++)
			heroes[i].SetId(this.WaveNumber * 100 + i);

		return heroes;
	}

	public int[] GetHeroesIds()
	{
		// Produces the same ids as GetHeroes without building heroes. They match only while
		// BuildHeroesTemplate yields one hero per collection value, in order.
		int[] heroIds = new int[this.Enemies.Values.Count];
		for (int i = 0; i < this.Enemies.Values.Count; i++)
			heroIds[i] = this.WaveNumber * 100 + i;

		return heroIds;
	}

	public EnemiesWave Clone()
	{
		return new EnemiesWave(WaveNumber, Enemies.Clone());
	}

	/// <summary>
	/// Returns one hero list per wave, in the order of the input array.
	/// </summary>
	public static List<List<HeroData>> ToHeroesWaves(EnemiesWave[] waves)
	{
		List<List<HeroData>> heroesWaves = new List<List<HeroData>>();

		foreach (EnemiesWave wave in waves)
		{
			heroesWaves.Add(new List<HeroData>(wave.GetHeroes()));
		}

		return heroesWaves;
	}
}

public class SinglePlayerEntry : MasterListEntry
{
	public string CampaignId { get; set; }
	public string Name
	{
		// Passes Id itself as the fallback text for the Id_NAME key.
		get { return GUI3DLocalization.Instance.GetText("SinglePlayer", Id + "_NAME", Id); }
	}
	public string Description { get; set; }
	public Vector3 Position { get; set; }
	public string MiniBossAvatarId { get; set; }
	public string MiniBossAttributeModifiers { get; set; }
	public EnemiesWave[] Waves { get; set; }
	public string TavernHeroUnlock { get; set; }
	public int PlayerHeroes { get; set; }
	public int EnergyCost { get; set; }
	public int BattleNumber { get; set; }
	public SinglePlayerDifficulty Difficulty { get; set; }
	public string DropBagId { get; set; }
	public string MapId { get; set; }

	public CampaignEntry CampaignEntry
	{
		// This is looked up from the campaign master list on every access, not cached.
		get { return MasterList<CampaignMasterList, CampaignEntry>.Instance.GetEntryById(this.CampaignId); }
	}

	public int OrderInCampaign
	{
		get
		{
			CampaignEntry parent = this.CampaignEntry;

			if (parent != null)
				return parent.GetSinglePlayerEntries(Difficulty).IndexOf(this);
			else
				return 0;
		}
	}

	public bool Unlocked
	{
		get
		{
			// A locked campaign locks every battle in it, whatever the progress.
			if (!this.CampaignEntry.Unlocked)
				return false;

			// The first battle of a difficulty has no predecessor, so its unlock depends on the
			// difficulty.
			if (this.PrevSinglePlayerEntry == null)
			{
				// Check if we beat last battle of previous difficulty.
				if (Difficulty == SinglePlayerDifficulty.Normal)
				{
					return true;
				}
				else
				{
					// Relies on difficulties being consecutive enum values with Normal as the
					// lowest.
					SinglePlayerDifficulty previousDifficulty = (SinglePlayerDifficulty)((int)Difficulty - 1);
					List<SinglePlayerEntry> previousDifficultyEntries = MasterList<SinglePlayerMasterList, SinglePlayerEntry>
						.Instance.GetEntriesByCampaignIdAndDifficulty(CampaignId, previousDifficulty);

					if (previousDifficultyEntries != null && previousDifficultyEntries.Count > 0)
					{
						// For the first battle of a higher difficulty, the last battle of the next
						// lower difficulty in the same campaign must be won.
						SinglePlayerEntry battleEntry = previousDifficultyEntries[previousDifficultyEntries.Count - 1];
						return battleEntry.Won;
					}
					else
					{
						// A campaign with no battles at the lower difficulty leaves this battle
						// unlocked.
						return true;
					}
				}
			}
			else
			{
				// Otherwise a battle unlocks once the battle just before it, at the same
				// difficulty, is won.
				return this.PrevSinglePlayerEntry.Won;
			}
		}
	}

	public SinglePlayerEntry NextSinglePlayerEntry
	{
		get
		{
			// Neighbours follow the list order built in SinglePlayerMasterList.OnInit, which is
			// the order of its Entries.
			List<SinglePlayerEntry> listOfEntries = MasterList<SinglePlayerMasterList, SinglePlayerEntry>.Instance.GetEntriesByCampaignIdAndDifficulty(CampaignId, Difficulty);

			if (listOfEntries != null)
			{
				int index = listOfEntries.IndexOf(this);

				if (index >= 0)
				{
					// The last battle yields null, and so does an entry missing from the list.
					if (index + 1 < listOfEntries.Count)
					{
						return listOfEntries[index + 1];
					}
				}
			}

			return null;
		}
	}

	public SinglePlayerEntry PrevSinglePlayerEntry
	{
		get
		{
			List<SinglePlayerEntry> listOfEntries = MasterList<SinglePlayerMasterList, SinglePlayerEntry>.Instance.GetEntriesByCampaignIdAndDifficulty(CampaignId, Difficulty);

			if (listOfEntries != null)
			{
				int index = listOfEntries.IndexOf(this);

				// Requiring index > 0 also excludes -1, so an entry missing from the list has no
				// previous battle.
				if (index > 0)
				{
					return listOfEntries[index - 1];
				}
			}

			return null;
		}
	}

	public bool Won
	{
		// Reads the saved progress by Id, so the result reflects the current player, not the
		// definition.
		get { return GameData.Instance.PlayerData.SinglePlayerProgress.GetWon(this.Id); }
	}

	public Hashtable ToJson()
	{
		Hashtable ht = new Hashtable();

		// Position, read from MapX/MapY/MapZ, is not written back by this method.
		MiniJSONUtils.SetString(ht, "Id", this.Id);
		MiniJSONUtils.SetString(ht, "CampaignId", this.CampaignId);
		MiniJSONUtils.SetString(ht, "Description", this.Description);
		MiniJSONUtils.SetInt32(ht, "PlayerHeroes", this.PlayerHeroes);
		MiniJSONUtils.SetInt32(ht, "EnergyCost", this.EnergyCost);
		MiniJSONUtils.SetInt32(ht, "Difficulty", (int)this.Difficulty);
		MiniJSONUtils.SetString(ht, "TavernHeroUnlock", this.TavernHeroUnlock);
		MiniJSONUtils.SetString(ht, "MiniBossAvatarId", this.MiniBossAvatarId);
		MiniJSONUtils.SetString(ht, "MiniBossAttributeModifiers", this.MiniBossAttributeModifiers);
		MiniJSONUtils.SetInt32(ht, "BattleNumber", this.BattleNumber);
		MiniJSONUtils.SetString(ht, "DropBagId", this.DropBagId);
		MiniJSONUtils.SetString(ht, "MapId", this.MapId);
		
		// Each wave is written under its own number. A battle loaded with only Wave1 and Wave3
		// therefore keeps those keys.
		for (int i = 0; i < Waves.Length; i++)
		{
			EnemiesWave wave = Waves[i];
			MiniJSONUtils.SetString(ht, "Wave" + wave.WaveNumber, wave.Enemies.ToString());
		}

		// Pads the remaining keys with empty strings up to the ten-wave limit; keys already set by
		// a wave are left as they are.
		for (int i = 0; i < 10 /*Max Waves of a battle*/; i++)
		{
			if (!ht.ContainsKey("Wave" + (i + 1)))
				MiniJSONUtils.SetString(ht, "Wave" + (i + 1), string.Empty);
		}

		return ht;
	}

	public override void InitFromJson(Hashtable ht)
	{
		base.InitFromJson(ht);
		this.CampaignId = MiniJSONUtils.GetString(ht, "CampaignId", string.Empty);
		this.Description = MiniJSONUtils.GetString(ht, "Description", string.Empty);
		this.PlayerHeroes = MiniJSONUtils.GetInt32(ht, "PlayerHeroes", 0);
		this.EnergyCost = MiniJSONUtils.GetInt32(ht, "EnergyCost", 0);
		this.Difficulty = (SinglePlayerDifficulty)MiniJSONUtils.GetInt32(ht, "Difficulty", 0);
		this.TavernHeroUnlock = MiniJSONUtils.GetString(ht, "TavernHeroUnlock", string.Empty);
		// Map coordinates are read as integers, so Position always has whole-number components.
		this.Position = new Vector3(MiniJSONUtils.GetInt32(ht, "MapX", 0), MiniJSONUtils.GetInt32(ht, "MapY", 0), MiniJSONUtils.GetInt32(ht, "MapZ", 0));
		this.MiniBossAvatarId = MiniJSONUtils.GetString(ht, "MiniBossAvatarId", string.Empty);
		this.MiniBossAttributeModifiers = MiniJSONUtils.GetString(ht, "MiniBossAttributeModifiers", string.Empty);
		this.Waves = BuildWaves(ht);

		// BattleNumber defaults to -1 rather than 0 when the key is absent.
		this.BattleNumber = MiniJSONUtils.GetInt32(ht, "BattleNumber", -1);
		this.DropBagId = MiniJSONUtils.GetString(ht, "DropBagId", string.Empty);
		this.MapId = MiniJSONUtils.GetString(ht, "MapId", string.Empty);
	}

	/// <summary>
	/// Builds an entry with only a position set. Every other property, including Waves, stays at
	/// its default value.
	/// </summary>
	public static SinglePlayerEntry CreateFakeEntry(Vector3 position)
	{
		return new SinglePlayerEntry()
		{
			Position = position
		};
	}

	/// <summary>
	/// Reads Wave1 through Wave10 and skips any key whose string parses to no values. Only Wave1
	/// and Wave3 set gives two waves numbered 1 and 3.
	/// </summary>
	private static EnemiesWave[] BuildWaves(Hashtable ht)
	{
		List<EnemiesWave> waves = new List<EnemiesWave>();
		for (int i = 1; i <= 10; i++)
		{
			string wave = MiniJSONUtils.GetString(ht, "Wave" + i, string.Empty);
			KeyValueCollection enemies = KeyValueCollection.FromString(wave);

			if (enemies.Values.Count > 0)
			{
				EnemiesWave enemiesWave = new EnemiesWave(i, enemies);
				waves.Add(enemiesWave);
			}
		}

		return waves.ToArray();
	}

	public List<HeroData> GetEnemies()
	{
		List<HeroData> enemies = new List<HeroData>();

		for (int i = 0; i < Waves.Length; i++)
		{
			// Enemies of all waves are concatenated in wave order, carrying the ids assigned by
			// GetHeroes.
			enemies.AddRange(Waves[i].GetHeroes());
		}

		return enemies;
	}
}
