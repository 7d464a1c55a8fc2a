/*
 * Drives one battle from creation to result reporting and turns its stored battle data into a turn
 * simulation setup. Create stores the squad choices and calls the OnCreateBattle hook. A subclass
 * then hands a BattleData to OnCreateBattleOk or calls OnCreateBattleError, and either one fires
 * the stored callback with a success flag and this instance. After play, UpdateBattleResult
 * records stats, FinishBattle or Surrender passes control to the OnUpdateBattleResult hook, and
 * the reply returns through OnBattleResultUpdated. SetupBattleSimulation fills a configuration
 * from the held BattleData, and the dummy mode here does all of this locally.
 */
using UnityEngine;

using System.Collections.Generic;
using System;

public abstract class GameBattleMode
{
	/// <summary>
	/// Private and set only by Replay(battleData) and OnCreateBattleOk; Seed,
	/// SetupBattleSimulation, UpdateBattleResult, FinishBattle and Surrender all read it, so one of
	/// those two must run first.
	/// </summary>
	private BattleData battleData;
	protected bool replay;
	/// <summary>
	/// True from when a subclass sends a request until its reply handler clears it;
	/// OnBattleResultUpdated clears it whether the reply succeeded or not.
	/// </summary>
	protected bool waitingServer;
	protected UpdateBattleDataResultResponse updateBattleResultResponse;
	/// <summary>
	/// Stored by Create and invoked by OnCreateBattleOk with true or by OnCreateBattleError with
	/// false; a null callback is skipped.
	/// </summary>
	protected Action<bool, GameBattleMode> onBattleCreatedCallback;
	protected List<HeroData> playerHeroes;
	protected FriendData friendHero;
	protected bool useGuildHelpHero;
	protected int actionPoints = 9;

	public int ActionPoints
	{
		get
		{
			return actionPoints;
		}
	}

	public BattleData BattleData
	{
		get
		{
			return battleData;
		}
	}

	public UpdateBattleDataResultResponse UpdateBattleResultResponse
	{
		get
		{
			return updateBattleResultResponse;
		}
	}

	public int Seed
	{
		get
		{
			return battleData.seed;
		}
	}

	public bool IsReplay
	{
		get
		{
			return replay;
		}
	}

	public bool IsWaitingServer
	{
		get
		{
			return waitingServer;
		}
	}

	public List<HeroData> PlayerHeroes
	{
		get
		{
			return playerHeroes;
		}
	}

	public virtual string MapId
	{
		get
		{
			return null;
		}
	}

	public virtual bool CanRevive
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Marks the mode as a replay and runs the same OnInitFromBattleData hook as a fresh battle, so
	/// subclasses derive their state from the data the same way in both cases.
	/// </summary>
	public void Replay( BattleData battleData )
	{
		this.battleData = battleData;
		this.replay = true;
		OnInitFromBattleData();
	}

	/// <summary>
	/// Replays the data already held; with none it logs an error but still sets the replay flag.
	/// </summary>
	public void Replay()
	{
		if( this.battleData == null )
			Debug.LogError("Missing battleData, can't Replay(), must use Replay(battleData)");
		
		this.replay = true;
	}

	/// <summary>
	/// Clears the replay flag so Surrender works again, and stores every input before calling
	/// OnCreateBattle last, so the hook can read them all.
	/// </summary>
	public void Create( List<HeroData> playerHeroes, FriendData friendHero, bool useGuildHelpHero, Action<bool, GameBattleMode> onBattleCreatedCallback )
	{
		this.replay = false;
		this.onBattleCreatedCallback = onBattleCreatedCallback;
		this.playerHeroes = playerHeroes;
		this.friendHero = friendHero;
		this.useGuildHelpHero = useGuildHelpHero;
		OnCreateBattle();
	}

	protected virtual void OnCreateBattle()
	{
	}

	/// <summary>
	/// The data is stored and initialised before the callback runs, so the callback can already
	/// read BattleData and Seed.
	/// </summary>
	protected void OnCreateBattleOk( BattleData battleData )
	{		
		this.battleData = battleData;

		OnInitFromBattleData();

		if( this.onBattleCreatedCallback != null )
		this.onBattleCreatedCallback( true, this );
	}

	protected void OnCreateBattleError()
	{
		if( this.onBattleCreatedCallback != null )
		this.onBattleCreatedCallback( false, this );
	}

	protected virtual void OnInitFromBattleData()
	{
	}

	/// <summary>
	/// Merges end stats into the stored result and appends user events without reporting anything;
	/// FinishBattle must follow.
	/// </summary>
	public void UpdateBattleResult( SimulationEndStats battleEndStats, List<BattleUserEventData> userEvents )
	{
		this.battleData.result.UpdateFromBattleEndStats( battleEndStats );
		this.battleData.userEvents.AddRange( userEvents );
	}

	public void FinishBattle()
	{
		// A battle finished with no result recorded counts as an enemy win.
		if( this.battleData.result.result == BattleResultDataType.None )
			this.battleData.result.result = BattleResultDataType.EnemyWon;

		OnUpdateBattleResult();
	}

	/// <summary>
	/// Ignored during replays. Otherwise it replaces the result with a surrender listing no killed
	/// enemies and drops all user events; since the result is no longer None, FinishBattle keeps
	/// the surrender.
	/// </summary>
	public void Surrender()
	{
		if( IsReplay ) { return; }

		BattleResultData res = new BattleResultData();
		res.result = BattleResultDataType.PlayerSurrender;
		res.killedEnemiesIds = new List<int>();
		this.battleData.result = res;
		this.battleData.userEvents = new List<BattleUserEventData>();
		FinishBattle();
	}

	protected virtual void OnUpdateBattleResult()
	{
	}

	/// <summary>
	/// Reply handler passed to server calls by subclasses; on failure the earlier response,
	/// possibly null, is kept.
	/// </summary>
	protected void OnBattleResultUpdated( bool res, UpdateBattleDataResultResponse response )
	{
		this.waitingServer = false;

		if( res )
		this.updateBattleResultResponse = response;
	}

	public void SetupBattleSimulation( TurnBattleSimulation.SimulationConfiguration configuration )
	{
		// The seed is set before the hook, so every subclass layout and any replay of the same
		// data use the seed stored in BattleData.
		configuration.randomSeed = this.BattleData.seed;

		OnSetupBattleSimulation( configuration );
	}

	/// <summary>
	/// Default layout: one phase named Battle, with player entities added before the enemy squad.
	/// </summary>
	protected virtual void OnSetupBattleSimulation( TurnBattleSimulation.SimulationConfiguration configuration )
	{
		configuration.phases.Add( new TurnBattleSimulation.SimulationPhaseConfiguration() );
		configuration.phases[ configuration.phases.Count - 1 ].id = "Battle";

		AddHeroesToPhase( configuration, configuration.phases[ configuration.phases.Count - 1 ], this.battleData.playerSquadData.Heroes, TurnBattleSimulation.EntityTeam.Player );
		AddHeroesToPhase( configuration, configuration.phases[ configuration.phases.Count - 1 ], this.battleData.EnemySquadData.Heroes, TurnBattleSimulation.EntityTeam.Enemy );
	}

	// Static functions

	protected static void AddWavesToConfiguration( TurnBattleSimulation.SimulationConfiguration configuration, BattleData battleData, List<List<HeroData>> waves, string miniBossAvatarId = null, string miniBossAttributeModifiers = null )
	{
		// Phase 0 holds the player squad plus wave 0, and each later wave i gets its own
		// enemy-only phase named Battle Wave i. Three waves give Battle Wave 0, 1 and 2, with
		// players only in the first. No waves give one player-only phase and no mini boss.
		configuration.phases.Add( new TurnBattleSimulation.SimulationPhaseConfiguration() );
		configuration.phases[ configuration.phases.Count - 1 ].id = "Battle Wave 0";

		AddHeroesToPhase( configuration, configuration.phases[ configuration.phases.Count - 1 ], battleData.playerSquadData.Heroes, TurnBattleSimulation.EntityTeam.Player );

		// Each wave overwrites this, so afterwards it holds only the last wave's entities, the
		// only ones searched for the mini boss.
		List<TurnBattleSimulation.EntityConfiguration> enemyEntities = null;

		if( waves.Count > 0 )
		{
			enemyEntities = AddHeroesToPhase( configuration, configuration.phases[ configuration.phases.Count - 1 ], waves[ 0 ], TurnBattleSimulation.EntityTeam.Enemy );
		}

		for( int i = 1; i < waves.Count; i++ )
		{
			configuration.phases.Add( new TurnBattleSimulation.SimulationPhaseConfiguration() );
			configuration.phases[ configuration.phases.Count - 1 ].id = "Battle Wave " + i;
			enemyEntities = AddHeroesToPhase( configuration, configuration.phases[ configuration.phases.Count - 1 ], waves[ i ], TurnBattleSimulation.EntityTeam.Enemy );
		}

		if( enemyEntities != null && !string.IsNullOrEmpty( miniBossAvatarId ) )
		{
			// Only the first entity with a matching avatar id becomes the mini boss and gets the
			// modifiers parsed from the string.
			for( int i = 0; i < enemyEntities.Count; i++ )
			{
				if( enemyEntities[ i ].avatarId.Equals( miniBossAvatarId ) )
				{
					enemyEntities[ i ].type = TurnBattleSimulation.EntityType.MiniBoss;

					if( !string.IsNullOrEmpty( miniBossAttributeModifiers ) )
					{
						enemyEntities[ i ].startingModifiers.AddModifiers( new TurnBattleSimulation.AttributeModifiers( miniBossAttributeModifiers, configuration.attributeDefinitions ) );
					}

					break;
				}
			}
		}
	}

	/// <summary>
	/// Builds one entity per hero in list order, adds each to the phase, and returns them so
	/// callers can adjust them afterwards.
	/// </summary>
	protected static List<TurnBattleSimulation.EntityConfiguration> AddHeroesToPhase( TurnBattleSimulation.SimulationConfiguration simulationConfiguration, TurnBattleSimulation.SimulationPhaseConfiguration phase, List<HeroData> heroes, TurnBattleSimulation.EntityTeam team )
	{
		List<TurnBattleSimulation.EntityConfiguration> entityConfigurations = new List<TurnBattleSimulation.EntityConfiguration>();

		// The first hero's leader skill is added to every hero in the list after their own active
		// skills, so a three-hero squad gives all three that skill. An empty list adds nothing.
		SkillEntry leaderSkill = null;

		if( heroes.Count > 0 )
		{
			leaderSkill = heroes[ 0 ].Parameters.LeaderSkill;
		}

		for( int i = 0; i < heroes.Count; i++ )
		{
			HeroData hero = heroes[ i ];

			TurnBattleSimulation.EntityConfiguration entity = new TurnBattleSimulation.EntityConfiguration();
			entity.id = hero.Id;
			entity.level = hero.Level;
			entity.quality = hero.Quality;
			entity.modelId = hero.Parameters.Model;
			entity.team = team;
			entity.faction = hero.Parameters.FactionType;
			entity.factionEntry = hero.FactionEntry;
			entity.avatarId = hero.AvatarId;
			entity.validTarget = true;
			entity.isShiny = hero.Shiny;

			if( hero.Parameters.IsBoss )
			{
				entity.type = TurnBattleSimulation.EntityType.Boss;
			}

			// Hero stats become starting attribute values, with Speed feeding action point
			// recovery per turn.
			entity.startingValues.Add( new TurnBattleSimulation.AttributeValue( simulationConfiguration.attributeDefinitions.MaxHealthAttribute, hero.Health ) );
			entity.startingValues.Add( new TurnBattleSimulation.AttributeValue( simulationConfiguration.attributeDefinitions.DamageAttribute, hero.Damage ) );
			entity.startingValues.Add( new TurnBattleSimulation.AttributeValue( simulationConfiguration.attributeDefinitions.DefenseAttribute, hero.Defense ) );
			entity.startingValues.Add( new TurnBattleSimulation.AttributeValue( simulationConfiguration.attributeDefinitions.ActionPointsRecoveryPerTurnAttribute, hero.Speed ) );
			entity.startingValues.Add( new TurnBattleSimulation.AttributeValue( simulationConfiguration.attributeDefinitions.CriticalChanceAttribute, hero.CriticalChance ) );
			entity.startingValues.Add( new TurnBattleSimulation.AttributeValue( simulationConfiguration.attributeDefinitions.CriticalDamageAttribute, hero.CriticalDamage ) );

			for( int skillIndex = 0; skillIndex < hero.Parameters.ActiveSkills.Count; skillIndex++ )
			{
				SkillEntry skillEntry = hero.Parameters.ActiveSkills[ skillIndex ];
				entity.skills.Add( BuildSkillConfiguration( hero, skillEntry, simulationConfiguration ) );
			}

			if( leaderSkill != null )
			{
				entity.skills.Add( BuildSkillConfiguration( hero, leaderSkill, simulationConfiguration ) );
			}

			if( hero.EquippedRunes != null )
			{
				List<RuneAttributeModifier> attributeModifiers = hero.GetAllRuneAttributeModifiers( hero.Squad );

				for( int j = 0; j < attributeModifiers.Count; j++ )
				{
					RuneAttributeModifier currentModifier = attributeModifiers[ j ];

					entity.startingModifiers.AddModifier( new TurnBattleSimulation.AttributeModifier( simulationConfiguration.attributeDefinitions.GetAttribute( currentModifier.attributeId ), currentModifier.modifierType, currentModifier.value ) );
				}
			}

			// A rune set with a script adds its skill; a skill id missing from the skill list is
			// skipped.
			List<RuneSetEntry> activeSets = hero.GetActiveRuneSets( hero.Squad );

			if( activeSets != null )
			{
				for( int j = 0; j < activeSets.Count; j++ )
				{
					RuneSetEntry runeSet = activeSets[ j ];

					if( runeSet.HasScript )
					{
						SkillEntry skillEntry = MasterList<SkillMasterList, SkillEntry>.Instance.GetEntryById( runeSet.SkillId );
						if( skillEntry != null )
						{
							entity.skills.Add( BuildSkillConfiguration( hero, skillEntry, simulationConfiguration ) );
						}
					}
				}
			}


			phase.entities.Add( entity );
			entityConfigurations.Add( entity );
		}

		return entityConfigurations;
	}

	/// <summary>
	/// Empty script ids are skipped, and a script the factory cannot supply is logged and left out,
	/// so a skill may hold fewer programs than ids.
	/// </summary>
	private static TurnBattleSimulation.EntitySkillConfiguration BuildSkillConfiguration( HeroData hero, SkillEntry skillEntry, TurnBattleSimulation.SimulationConfiguration simulationConfiguration )
	{
		TurnBattleSimulation.EntitySkillConfiguration skill = new TurnBattleSimulation.EntitySkillConfiguration();
		skill.id = skillEntry.Id;

		if( skillEntry.ScriptIds != null )
		{
			for( int i = 0; i < skillEntry.ScriptIds.Length; i++ )
			{
				string scriptId = skillEntry.ScriptIds[ i ];
				if( !string.IsNullOrEmpty( scriptId ) )
				{
					ScriptLanguage.Shared.ProgramDefinition scriptProgram = MonoBehaviorSingleton<ScriptFactory>.Instance.GetScriptProgram( scriptId, simulationConfiguration.scriptUtils );

					if( scriptProgram != null )
					{
						skill.scriptPrograms.Add( scriptProgram );
					}
					else
					{
						Debug.LogError( "Missing required skill script " + scriptId + " for avatar " + hero.AvatarId );
					}
				}
			}
		}

		skill.cooldown = skillEntry.Cooldown;
		skill.maxTargetCount = skillEntry.MaxTargetCount;
		skill.numberOfAttacks = skillEntry.NumberOfAttacks;
		skill.targetTeam = skillEntry.TargetTeam;
		skill.level = hero.GetSkillLevel( skillEntry.Id );
		skill.stats = skillEntry.GetAccumulatedStats( skill.level );
		// Every skill costs the maximum value of the action point cost attribute.
		skill.actionPointsCost = simulationConfiguration.attributeDefinitions.ActionPointsCostAttribute.maxValue;
		skill.skillCategory = skillEntry.SkillCategory;
		skill.skillType = skillEntry.SkillType;

		return skill;
	}
}

/// <summary>
/// Local battle: enemy waves come from the caller, no server is contacted, and the creation
/// callback fires inside Create before it returns.
/// </summary>
public class GameBattleModeDummy : GameBattleMode
{
	private List<List<HeroData>> enemyHeroesWaves;

	public List<List<HeroData>> EnemyHeroesWaves
	{
		get
		{
			return enemyHeroesWaves;
		}
	}

	protected override void OnInitFromBattleData()
	{
	}

	public void Create( List<List<HeroData>> enemyHeroesWaves, List<HeroData> playerHeroes, Action<bool, GameBattleMode> onBattleCreatedCallback )
	{
		this.enemyHeroesWaves = enemyHeroesWaves;
		Create( playerHeroes, null, false, onBattleCreatedCallback );
	}

	public override string MapId
	{
		get
		{
			// hardcoded
			return "ParkingLot";
		}
	}

	/// <summary>
	/// The seed comes from Unity's integer Random.Range, so it lies from 0 to 999999998. Each
	/// chosen hero is recreated in a new squad with only avatar id, level, quality and shiny
	/// copied.
	/// </summary>
	protected override void OnCreateBattle()
	{
		DummyBattleData battle = new DummyBattleData();
		battle.battleId = "Dummy";
		battle.seed = UnityEngine.Random.Range( 0, 999999999 );
		battle.battleTime = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();

		SquadData squad = new SquadData();
		squad.Name = GameData.Instance.PlayerData.SquadData.Name;
		squad.PlayerId = GameData.Instance.PlayerData.PlayerId;
		squad.BarracksCapacity = 999;

		foreach( HeroData heroData in this.playerHeroes )
		{
			HeroData newHero = squad.AddHero( true );
			newHero.SetAvatarId( heroData.AvatarId );
			newHero.SetLevel( heroData.Level );
			newHero.SetQuality( heroData.Quality );
			newHero.SetShiny( heroData.Shiny );
		}

		battle.playerSquadData = squad;
		battle.enemyHeroesWaves = enemyHeroesWaves;

		OnCreateBattleOk( battle );
	}

	/// <summary>
	/// Reports success at once with an empty response; waitingServer is never set here.
	/// </summary>
	protected override void OnUpdateBattleResult()
	{
		UpdateBattleDataResultResponse response = new UpdateBattleDataResultResponse();
		response.wonXpByHero = new UpdateBattleDataResultResponseWonHeroXp[ 0 ];
		response.prizes = new PrizeData[ 0 ];
		response.playerLevelUps = new PlayerLevelUpData[ 0 ];
		OnBattleResultUpdated( true, response );
	}

	/// <summary>
	/// Same wave layout as AddWavesToConfiguration without a mini boss; the cast relies on
	/// OnCreateBattle having stored a DummyBattleData.
	/// </summary>
	protected override void OnSetupBattleSimulation( TurnBattleSimulation.SimulationConfiguration configuration )
	{
		DummyBattleData battle = (DummyBattleData)this.BattleData;

		configuration.phases.Add( new TurnBattleSimulation.SimulationPhaseConfiguration() );
		configuration.phases[ configuration.phases.Count - 1 ].id = "Battle Wave 0";

		AddHeroesToPhase( configuration, configuration.phases[ configuration.phases.Count - 1 ], battle.playerSquadData.Heroes, TurnBattleSimulation.EntityTeam.Player );

		if( battle.enemyHeroesWaves.Count > 0 )
		{
			AddHeroesToPhase( configuration, configuration.phases[ configuration.phases.Count - 1 ], battle.enemyHeroesWaves[ 0 ], TurnBattleSimulation.EntityTeam.Enemy );
		}

		for( int i = 1; i < battle.enemyHeroesWaves.Count; i++ )
		{
			configuration.phases.Add( new TurnBattleSimulation.SimulationPhaseConfiguration() );
			configuration.phases[ configuration.phases.Count - 1 ].id = "Battle Wave " + i;
			AddHeroesToPhase( configuration, configuration.phases[ configuration.phases.Count - 1 ], battle.enemyHeroesWaves[ i ], TurnBattleSimulation.EntityTeam.Enemy );
		}
	}
}
