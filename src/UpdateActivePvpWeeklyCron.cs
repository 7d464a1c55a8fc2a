/*
 * Every 3 seconds or so, reads the PvP weekly data while none is held or the held data is not
 * active at the current server time. Unlike most crons here, it does not require Main state.
 */
using UnityEngine;

public class UpdateActivePvpWeeklyCron : Cron
{
	public UpdateActivePvpWeeklyCron() : base( 3f )
	{
	}
	
	protected override bool Validate()
	{
		return GameData.Instance.ActivePvpWeeklyData == null || 
			!GameData.Instance.ActivePvpWeeklyData.IsActive( MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow() );
	}
	
	protected override void CallServer()
	{
		MonoBehaviorSingleton<GameServer>.Instance.ReadPvpUpdateData( OnReadPvpUpdateDataComplete );
	}
	
	/// <summary>
	/// The data returned is not used here; the reply only lets the cron reschedule.
	/// </summary>
	private void OnReadPvpUpdateDataComplete( bool res, PvpWeeklyData data )
	{
		SetServerResponseReceived();
	}
}
