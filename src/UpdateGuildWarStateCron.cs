/*
 * Every 120 seconds or so, asks the server to update the guild war state once the loaded war data
 * matches the active war. It fires when the war's StateEndTime plus a random offset has passed, or
 * during the War phase once no more battles can be played.
 */
using UnityEngine;
using System;

public class UpdateGuildWarStateCron : GuildCron
{
	private int randomOffset;

	public UpdateGuildWarStateCron() : base( 120f )
	{
	}

	/// <summary>
	/// The integer Range gives 5 to 14, re-picked each time the schedule is recomputed.
	/// </summary>
	protected override void OnUpdateNextUpdateTime( bool firstTime )
	{
		randomOffset = UnityEngine.Random.Range( 5, 15 );
	}

	protected override bool ValidateGuildCron()
	{
		// This match check applies even to a forced update, so forcing has no effect until the war
		// data for ActiveWarId is loaded.
		if ( GameData.Instance.PlayerData.GuildData.ActiveWarData == null ||
		    GameData.Instance.PlayerData.GuildData.ActiveWarId != GameData.Instance.PlayerData.GuildData.ActiveWarData.Id )
		{
			return false;
		}
		if ( forceNextUpdate )
		{
			return true;
		}		
		// With StateEndTime 2000 and an offset of 12, the update fires once the server time
		// reaches 2013.
		if ( MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow() > GameData.Instance.PlayerData.GuildData.ActiveWarData.StateEndTime + randomOffset )
		{
			return true;
		}
		if ( GameData.Instance.PlayerData.GuildData.ActiveWarData.State == GuildWarState.War &&
		    !GameData.Instance.PlayerData.GuildData.ActiveWarData.CanPlayMoreBattles )
		{
			return true;
		}
		return false;
	}
	
	protected override void CallServer()
	{
		MonoBehaviorSingleton<GameServer>.Instance.UpdateGuildWarState(
			OnGuildWarUpdateStateComplete );
	}
	
	private void OnGuildWarUpdateStateComplete( bool res )
	{
		SetServerResponseReceived();
	}
}
