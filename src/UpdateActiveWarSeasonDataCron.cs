/*
 * Every 300 seconds or so, refreshes the guild war season and copies the active season, the last
 * season's end data and the next start time from the reply into GameData.
 */
using UnityEngine;

public class UpdateActiveWarSeasonDataCron : GuildCron
{
	public UpdateActiveWarSeasonDataCron() : base( 300f )
	{
	}

	protected override bool ValidateGuildCron()
	{
		// A forced update skips the season checks below.
		if ( forceNextUpdate )
		{
			return true;
		}

		// While a season is active at the current server time, there is nothing to refresh.
		if ( GameData.Instance.ActiveGuildWarSeason != null && 
		    GameData.Instance.ActiveGuildWarSeason.IsActive( MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow() ) )
		{
			return false;
		}

		// A NextWarSeasonStartTime of 0 or less means no known start, so no read happens. With a
		// start of 5000, a read happens once the server time reaches 5001.
		if ( GameData.Instance.NextWarSeasonStartTime > 0 && 
		    MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow() > GameData.Instance.NextWarSeasonStartTime )
		{
			return true;
		}

		return false;
	}
	
	protected override void CallServer()
	{
		MonoBehaviorSingleton<GameServer>.Instance.ReadGuildWarSeasonUpdateData( OnGuildWarSeadonUpdateReadComplete );
	}
	
	private void OnGuildWarSeadonUpdateReadComplete( bool res, GuildWarSeasonUpdateData updateData )
	{
		// The reply is acknowledged before anything is stored. If res is false or the data is
		// null, GameData keeps its previous season values.
		SetServerResponseReceived();

		if ( res && updateData != null )
		{
			GameData.Instance.ActiveGuildWarSeason = updateData.ActiveGuildWarSeason;
			GameData.Instance.LastGuildWarSeasonEndData = updateData.LastGuildWarSeasonEndData;
			GameData.Instance.NextWarSeasonStartTime = updateData.NextWarSeasonStartTime;

			if ( GameData.Instance.LastGuildWarSeasonEndData != null && 
				GameData.Instance.LastGuildWarSeasonEndData.WonPrizes != null &&
				GameData.Instance.LastGuildWarSeasonEndData.WonPrizes.Length > 0 )
			{
			}
		}
	}
}
