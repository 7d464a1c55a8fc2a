/*
 * Runs a battle against a guild opponent through the server, with the same wait flag handling and
 * success or error routing as the other server modes. Simulation setup is the base single phase
 * with both squads.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameBattleModeGuild : GameBattleMode
{
	private string opponentId;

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
		MonoBehaviorSingleton<GameServer>.Instance.CreateGuildBattle( this.opponentId, this.playerHeroes, this.friendHero, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), OnGuildBattleCreated );
	}

	private void OnGuildBattleCreated( bool res, GuildBattleData battleData )
	{
		this.waitingServer = false;

		if( res )
		OnCreateBattleOk( battleData );
		else
		OnCreateBattleError();
	}
	
	/// <summary>
	/// The reply returns to OnBattleResultUpdated, which clears the wait flag.
	/// </summary>
	protected override void OnUpdateBattleResult()
	{
		this.waitingServer = true;
		MonoBehaviorSingleton<GameServer>.Instance.UpdateGuildBattleResult( (GuildBattleData)this.BattleData, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), OnBattleResultUpdated );
	}
}
