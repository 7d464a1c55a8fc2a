/*
 * Runs a single-player stage battle through the server and builds its waves from the stage entry.
 * Create keeps the entry for the request. OnInitFromBattleData then looks the entry up again by
 * the id stored in the battle data, so a replay also knows its map.
 */
using UnityEngine;

using System.Collections.Generic;
using System;

public class GameBattleModeSinglePlayer : GameBattleMode
{
	private SinglePlayerEntry singlePlayerParameters;

	public override string MapId
	{
		get
		{
			return singlePlayerParameters.MapId;
		}
	}

	public SinglePlayerEntry SinglePlayerParameters
	{
		get
		{
			return singlePlayerParameters;
		}
	}

	/// <summary>
	/// Runs on creation and on Replay(battleData), so MapId and SinglePlayerParameters follow the
	/// battle data and replace what Create received.
	/// </summary>
	protected override void OnInitFromBattleData()
	{
    this.singlePlayerParameters = MasterList<SinglePlayerMasterList,SinglePlayerEntry>.Instance.GetEntryById( ((SinglePlayerBattleData)this.BattleData).singlePlayerId );
	}

	public void Create( SinglePlayerEntry singlePlayerParameters, List<HeroData> playerHeroes, FriendData friendHero, bool useGuildHelpHero, Action<bool, GameBattleMode> onBattleCreatedCallback )
	{
		this.singlePlayerParameters = singlePlayerParameters;
		Create( playerHeroes, friendHero, useGuildHelpHero, onBattleCreatedCallback );
	}

	protected override void OnCreateBattle()
	{
		this.waitingServer = true;
		MonoBehaviorSingleton<GameServer>.Instance.CreateSinglePlayerBattle( this.singlePlayerParameters, this.playerHeroes, this.friendHero, this.useGuildHelpHero, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), OnSinglePlayeBattleCreated );
	}

	private void OnSinglePlayeBattleCreated( bool res, SinglePlayerBattleData battleData )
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
		MonoBehaviorSingleton<GameServer>.Instance.UpdateSinglePlayerBattleResult( MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), (SinglePlayerBattleData)this.BattleData, OnBattleResultUpdated );
	}

	/// <summary>
	/// The stage's enemy waves are converted to hero lists and laid out one phase per wave, with
	/// the mini boss searched only in the last wave.
	/// </summary>
	protected override void OnSetupBattleSimulation( TurnBattleSimulation.SimulationConfiguration configuration )
	{
		SinglePlayerBattleData battle = (SinglePlayerBattleData)this.BattleData;
		SinglePlayerEntry entry = battle.SinglePlayerEntry;

		AddWavesToConfiguration( configuration, battle, EnemiesWave.ToHeroesWaves( entry.Waves ), entry.MiniBossAvatarId, entry.MiniBossAttributeModifiers );
	}
}
