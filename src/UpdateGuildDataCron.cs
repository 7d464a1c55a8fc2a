/*
 * Every 360 seconds or so, reads the guild update whenever GuildCron's checks pass.
 * ValidateGuildCron returns true on both branches, so this cron runs on every schedule.
 */
using UnityEngine;

public class UpdateGuildDataCron : GuildCron
{
	public UpdateGuildDataCron() : base( 360f )
	{
	}
	
	protected override bool ValidateGuildCron()
	{
		if ( forceNextUpdate )
		{
			return true;
		}
		return true;
	}
	
	protected override void CallServer()
	{
		MonoBehaviorSingleton<GameServer>.Instance.ReadGuildUpdate(
			OnGuildUpdateReadComplete );
	}

	private void OnGuildUpdateReadComplete( bool res )
	{
		SetServerResponseReceived();
	}
}
