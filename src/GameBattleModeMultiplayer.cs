/*
 * Runs an arena battle against another player through the server and adds a defenses entity on the
 * enemy side. Creation and result upload set the wait flag before each request and clear it in the
 * reply handler. Simulation setup reuses the base single phase and then appends the defenses,
 * whose damage comes from the player level table at the enemy's level and whose attack rhythm
 * comes from a list of delays.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameBattleModeMultiplayer : GameBattleMode
{
	private string opponentId;
  
  public override string MapId {
    get {
      return "Arena";
    }
  }

  /// <summary>
  /// Revives are disabled in this mode.
  /// </summary>
  public override bool CanRevive
  {
	  get
	  {
	  	return false;
	  }
  }

  protected override void OnInitFromBattleData()
	{
	}

	public void Create( string opponentId, List<HeroData> playerHeroes, FriendData friendHero, bool useGuildHelpHero, Action<bool, GameBattleMode> onBattleCreatedCallback )
	{
		this.opponentId = opponentId;
		Create( playerHeroes, friendHero, useGuildHelpHero, onBattleCreatedCallback );
	}

	protected override void OnCreateBattle()
	{
		this.waitingServer = true;
		MonoBehaviorSingleton<GameServer>.Instance.CreateMultiplayerBattle( this.opponentId, this.playerHeroes, this.friendHero, this.useGuildHelpHero, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), OnMultiplayerBattleCreated );
	}

	private void OnMultiplayerBattleCreated( bool res, MultiplayerBattleData battleData )
	{
		this.waitingServer = false;

		if( res )
    OnCreateBattleOk( battleData );
		else
    OnCreateBattleError();
	}
	
	protected override void OnUpdateBattleResult()
	{
		this.waitingServer = true;
		MonoBehaviorSingleton<GameServer>.Instance.UpdateMultiplayerBattleResult( (MultiplayerBattleData)this.BattleData, OnBattleResultUpdated, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow() );
	}

	protected override void OnSetupBattleSimulation( TurnBattleSimulation.SimulationConfiguration configuration )
	{
		// The base call adds one phase, so the last phase is the Battle phase with both squads,
		// and the defenses join it.
		base.OnSetupBattleSimulation( configuration );

		AddPvpDefensesToPhase( configuration, configuration.phases[ configuration.phases.Count - 1 ], ((MultiplayerBattleData)this.BattleData).enemyLevel, MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.GetEntryByLevel( ((MultiplayerBattleData)this.BattleData).enemyLevel ).PvpDefensesDamage, GameConstants.PvpDefensesAttackDelay, TurnBattleSimulation.EntityTeam.Enemy );
	}

	/// <summary>
	/// Builds the defenses from the avatar entry with that id at base quality. It cannot be
	/// targeted, and its only starting values are damage and action point recovery. attackDelays
	/// must hold at least one element, since the first is read without a check.
	/// </summary>
	protected static TurnBattleSimulation.EntityConfiguration AddPvpDefensesToPhase( TurnBattleSimulation.SimulationConfiguration simulationConfiguration, TurnBattleSimulation.SimulationPhaseConfiguration phase, int level, int damage, int[] attackDelays, TurnBattleSimulation.EntityTeam team )
	{
		TurnBattleSimulation.EntityConfiguration entity = new TurnBattleSimulation.EntityConfiguration();

		HeroQuality quality = HeroQuality.Quality1;
		AvatarEntry avatarEntry = MasterList<AvatarMasterList, AvatarEntry>.Instance.GetEntryById( "pvpDefenses" );

		entity.level = level;
		entity.quality = quality;
		entity.modelId = avatarEntry.Model;
		entity.team = team;
		entity.faction = avatarEntry.FactionType;
		entity.factionEntry = MasterList<FactionMasterList, FactionEntry>.Instance.GetEntryById( entity.faction );
		entity.avatarId = avatarEntry.Id;
		entity.validTarget = false;
		entity.type = TurnBattleSimulation.EntityType.PvpDefenses;

		entity.startingValues.Add( new TurnBattleSimulation.AttributeValue( simulationConfiguration.attributeDefinitions.DamageAttribute, damage ) );
		// Recovery is 95 percent of the attribute's default divided by the first delay, so a
		// longer delay gives a smaller value; with a default of 100 and a delay of 5 this is 95 /
		// 5 = 19.
		entity.startingValues.Add( new TurnBattleSimulation.AttributeValue( simulationConfiguration.attributeDefinitions.ActionPointsRecoveryPerTurnAttribute, ( simulationConfiguration.attributeDefinitions.ActionPointsRecoveryPerTurnAttribute.defaultValue * 95 / 100 ) / attackDelays[ 0 ] ) );

		// Each further delay becomes a one-entry override list at index i - 1. Delays of 5, 3 and
		// 3 give a starting value from 5 and two overrides from 3, applied after the entity's own
		// turns.
		if( attackDelays.Length > 1 )
		{
			entity.startingValuesOverridesAfterEachSelfTurn = new List<TurnBattleSimulation.AttributeValue>[ attackDelays.Length - 1 ];

			for( int i = 1; i < attackDelays.Length; i++ )
			{
				entity.startingValuesOverridesAfterEachSelfTurn[ i - 1 ] = new List<TurnBattleSimulation.AttributeValue>();
				entity.startingValuesOverridesAfterEachSelfTurn[ i - 1 ].Add( new TurnBattleSimulation.AttributeValue( simulationConfiguration.attributeDefinitions.ActionPointsRecoveryPerTurnAttribute, ( simulationConfiguration.attributeDefinitions.ActionPointsRecoveryPerTurnAttribute.defaultValue * 95 / 100 ) / attackDelays[ i ] ) );
			}
		}

		// Skills are built as in BuildSkillConfiguration, but with no hero to ask, every skill is
		// fixed at level 0.
		for( int i = 0; i < avatarEntry.ActiveSkills.Count; i++ )
		{
			SkillEntry skillEntry = avatarEntry.ActiveSkills[ i ];

			TurnBattleSimulation.EntitySkillConfiguration skill = new TurnBattleSimulation.EntitySkillConfiguration();
			skill.id = skillEntry.Id;

			if( skillEntry.ScriptIds != null )
			{
				for( int j = 0; j < skillEntry.ScriptIds.Length; j++ )
				{
					string scriptId = skillEntry.ScriptIds[ j ];
					if( !string.IsNullOrEmpty( scriptId ) )
					{
						ScriptLanguage.Shared.ProgramDefinition scriptProgram = MonoBehaviorSingleton<ScriptFactory>.Instance.GetScriptProgram( scriptId, simulationConfiguration.scriptUtils );

						if( scriptProgram != null )
						{
							skill.scriptPrograms.Add( scriptProgram );
						}
						else
						{
							Debug.LogError( "Missing required skill script " + scriptId + " for pvp defense " + avatarEntry.Id );
						}
					}
				}
			}

			skill.cooldown = skillEntry.Cooldown;
			skill.maxTargetCount = skillEntry.MaxTargetCount;
			skill.numberOfAttacks = skillEntry.NumberOfAttacks;
			skill.targetTeam = skillEntry.TargetTeam;
			skill.level = 0;
			skill.stats = skillEntry.GetAccumulatedStats( skill.level );
			skill.actionPointsCost = simulationConfiguration.attributeDefinitions.ActionPointsCostAttribute.maxValue;
			skill.skillCategory = skillEntry.SkillCategory;
			skill.skillType = skillEntry.SkillType;

			entity.skills.Add( skill );
		}

		phase.entities.Add( entity );
		return entity;
	}
}
