/*
 * Runs a battle for one dungeon stage through the server. Create stores the stage, the base Create
 * starts the request, and the reply hands the battle data to OnCreateBattleOk or reports an error.
 */
using UnityEngine;

using System.Collections.Generic;
using System;

public class GameBattleModeDungeon : GameBattleMode
{
	private DungeonStageData dungeonStage;
	
	public DungeonStageData DungeonStageData
	{
		get
		{
			return dungeonStage;
		}
	}

	public override string MapId
	{
		get
		{
			return dungeonStage.MapId;
		}
	}

	protected override void OnInitFromBattleData()
	{
	}

	public void Create( DungeonStageData dungeonStage, List<HeroData> playerHeroes, FriendData friendHero, bool useGuildHelpHero, Action<bool, GameBattleMode> onBattleCreatedCallback )
	{
		this.dungeonStage = dungeonStage;
		Create( playerHeroes, friendHero, useGuildHelpHero, onBattleCreatedCallback );
	}

	protected override void OnCreateBattle()
	{
		this.waitingServer = true;
		MonoBehaviorSingleton<GameServer>.Instance.CreateDungeonBattle( dungeonStage, playerHeroes, friendHero, useGuildHelpHero, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), OnDungeonBattleCreated );
	}

	/// <summary>
	/// The wait flag is cleared before routing, so the callback already sees the mode as idle.
	/// </summary>
	private void OnDungeonBattleCreated( bool res, DungeonBattleData battleData )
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
		MonoBehaviorSingleton<GameServer>.Instance.UpdateDungeonBattleResult( (DungeonBattleData)this.BattleData, OnBattleResultUpdated, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow() );
	}

	/// <summary>
	/// Waves and mini boss settings come from the stage held in the battle data, not from the stage
	/// passed to Create.
	/// </summary>
	protected override void OnSetupBattleSimulation( TurnBattleSimulation.SimulationConfiguration configuration )
	{
		DungeonBattleData battle = (DungeonBattleData)this.BattleData;
		DungeonStageData stage = battle.stage;

		AddWavesToConfiguration( configuration, battle, stage.Waves, stage.MiniBossAvatarId, stage.MiniBossAttributeModifiers );
	}
}
