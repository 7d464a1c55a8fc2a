/*
 * Every 600 seconds or so in Main state, while the player has no guild and holds a pending join
 * request that has not expired, reads that request's update using the current server time.
 */
using UnityEngine;

public class UpdateJoinGuildRequestCron : Cron
{
	public UpdateJoinGuildRequestCron() : base( 600f )
	{
	}
	
	protected override bool Validate()
	{
		// Polling stops once the player joins a guild, or once the request is gone or has expired.
		return MonoBehaviorSingleton<GameLogic>.Instance.State == GameState.Main && 
			GameData.Instance.PlayerData.GuildData == null &&
			GameData.Instance.PlayerData.PendingJoinGuildRequest != null &&
			!GameData.Instance.PlayerData.PendingJoinGuildRequest.IsExpired( MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow() );
	}
	
	protected override void CallServer()
	{
		MonoBehaviorSingleton<GameServer>.Instance.ReadPendingJoinGuildUpdate( MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), OnUpdateFinished );
	}
	
	/// <summary>
	/// The update data is not used here; the reply only lets the cron reschedule.
	/// </summary>
	private void OnUpdateFinished( bool res, PendingJoinGuildRequestUpdateData updateData )
	{
		SetServerResponseReceived();
	}
}
