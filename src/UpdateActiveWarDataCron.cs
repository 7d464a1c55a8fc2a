/*
 * Every 120 seconds or so, reads the guild war when the guild has an active war id but the loaded
 * war data is missing or belongs to a different war.
 */
using UnityEngine;

public class UpdateActiveWarDataCron : GuildCron
{
	public UpdateActiveWarDataCron() : base( 120f )
	{
	}
	
	protected override bool ValidateGuildCron()
	{
		// With no active war id there is nothing to load, so the read is skipped.
		if ( GameData.Instance.PlayerData.GuildData.ActiveWarId == null  )
		{	
			return false;
		}
		
		// A read runs when the data is missing or its Id differs from ActiveWarId. Once the ids
		// match, this cron stays idle.
		if ( GameData.Instance.PlayerData.GuildData.ActiveWarData == null || 
		    GameData.Instance.PlayerData.GuildData.ActiveWarId != GameData.Instance.PlayerData.GuildData.ActiveWarData.Id )
		{
			return true;
		}		
		return false;
	}
	
	protected override void CallServer()
	{
		MonoBehaviorSingleton<GameServer>.Instance.ReadGuildWar( OnGuildWarReadComplete );
	}

	private void OnGuildWarReadComplete( bool res, GuildWarData warData )
	{
		SetServerResponseReceived();
	}
}
