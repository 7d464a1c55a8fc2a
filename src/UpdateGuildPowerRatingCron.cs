/*
 * Every 120 seconds or so, asks the server to update the guild state once the server time passes
 * MembersPowerRatingNUT plus a small random offset.
 */
using UnityEngine;
using System;

public class UpdateGuildPowerRatingCron : GuildCron
{
	private int randomOffset;

	public UpdateGuildPowerRatingCron() : base( 120f )
	{
	}

	/// <summary>
	/// Picks a new offset from 5 to 14 whenever the schedule is recomputed, because the integer
	/// Range excludes its upper bound.
	/// </summary>
	protected override void OnUpdateNextUpdateTime( bool firstTime )
	{
		randomOffset = UnityEngine.Random.Range( 5, 15 );
	}

	protected override bool ValidateGuildCron()
	{
		if ( forceNextUpdate )
		{
			return true;
		}
		// With MembersPowerRatingNUT at 1000 and an offset of 7, the update fires once the server
		// time exceeds 1007.
		if ( MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow() > 
		    GameData.Instance.PlayerData.GuildData.MembersPowerRatingNUT + randomOffset )
		{
			return true;
		}
		return false;
	}
	
	protected override void CallServer()
	{
		MonoBehaviorSingleton<GameServer>.Instance.UpdateGuildState(
			OnGuildUpdateComplete );
	}

	private void OnGuildUpdateComplete( bool res )
	{
		SetServerResponseReceived();
	}
}
