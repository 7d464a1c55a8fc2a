/*
 * Every 600 seconds or so in Main state, asks the server for new notifications and logs how many
 * arrived.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpdateNotificationsCron : Cron
{
	public UpdateNotificationsCron() : base( 600f )
	{
	}
	
	protected override bool Validate()
	{
		return MonoBehaviorSingleton<GameLogic>.Instance.State == GameState.Main;
	}
	
	protected override void CallServer()
	{
		MonoBehaviorSingleton<GameServer>.Instance.UpdateNotifications( OnUpdateFinished );
	}
	
	private void OnUpdateFinished( bool res, List<PlayerNotificationData> newNotifications )
	{
		// The list's count is read only when res is true.
		if ( res && newNotifications.Count > 0 )
		{
			Debug.Log( "Received " + newNotifications.Count + " new notification(s)" );
		}
		// The reply is acknowledged after logging, so the next poll is scheduled from this point.
		SetServerResponseReceived();
	}
}
