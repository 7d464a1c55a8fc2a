/*
 * Every 3 seconds or so, in Main state after the start tutorial, asks the server to start a new
 * set of daily missions once a full day has passed since the last set started.
 */
using UnityEngine;

public class UnlockDailyMissionsCron : Cron
{
	public UnlockDailyMissionsCron() : base( 3f )
	{
	}

	protected override bool Validate()
	{
		// The last term is true when start plus SecondsInDay minus now is at most 0. With a start
		// of 1000 and SecondsInDay of 86400, it becomes true at a server time of 87400.
		return MonoBehaviorSingleton<GameLogic>.Instance.State == GameState.Main && 
			GameData.Instance.PlayerData.IsStartTutorialFinished &&
				!( GameData.Instance.PlayerData.DailyMissionsStartTime +
				  GameServerConstants.SecondsInDay - 
					MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow() > 0 );
	}

	protected override void CallServer()
	{
		MonoBehaviorSingleton<GameServer>.Instance.StartDailyMission( 
			MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(),
			OnDailyMissionsStarted );
	}

	/// <summary>
	/// The result is ignored; the reply only lets the cron reschedule.
	/// </summary>
	private void OnDailyMissionsStarted( bool res )
	{
		SetServerResponseReceived();
	}
}
