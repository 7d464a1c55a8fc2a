/*
 * Unity singleton that drives a fixed set of crons from LateUpdate and allows at most one server
 * call in flight. It does nothing while the game server reports an error or is busy, while player
 * data is absent, during the tutorial, before its own throttle time, or while any cron is waiting
 * for a reply. Otherwise it updates the crons in array order and stops at the first that calls the
 * server, so crons earlier in the array take priority.
 */
using UnityEngine;
using System;

public class CronManager : MonoBehaviorSingleton<CronManager>
{
	private Cron[] crons = new Cron[]{ 
		new UnlockDailyMissionsCron(),
		new UnlockMissionsCron(),
		new UpdateActivePvpWeeklyCron(),
		new UpdateNotificationsCron(),
		new UpdateGuildDataCron(),
		new UpdateGuildPowerRatingCron(),
		new UpdateJoinGuildRequestCron(),
		new UpdateActiveWarDataCron(),
		new UpdateActiveWarSeasonDataCron(),
		new UpdateGuildWarStateCron()
	};
	
	private float nextUpdateTime;

	public void ForceUpdateCrons()
	{
		for ( int i = 0 ; i < crons.Length ; i++ )
		{
			crons[i].ForceNextUpdate();
		}
		// Setting the throttle to 0 lets the very next LateUpdate get past the time check.
		nextUpdateTime = 0;
	}

	/// <summary>
	/// Only the first cron of type T is forced. If no cron matches, the callback is dropped, but
	/// the throttle is still reset.
	/// </summary>
	public void ForceUpdateCron<T>( Action callback = null )
	{
		for ( int i = 0 ; i < crons.Length ; i++ )
		{
			if ( crons[i] is T )
			{
				if ( callback != null )
				{
					crons[i].AddCallback( callback );
				}
				crons[i].ForceNextUpdate();
				break;
			}
		}
		nextUpdateTime = 0;
	}

	public void LateUpdate()
	{
		if ( MonoBehaviorSingleton<GameServer>.Instance.Error )
		{
			return;
		}
		if ( !MonoBehaviorSingleton<GameServer>.Instance.IsIdle )
		{
			return;
		}
		if ( GameData.Instance.PlayerData == null )
		{
			return;
		}
		if ( MonoBehaviorSingleton<TutorialManager>.Instance.IsActive )
		{
			return;
		}		
		if ( Time.realtimeSinceStartup < nextUpdateTime )
		{
			return;
		}
		for ( int i = 0 ; i < crons.Length ; i++ )
		{
			if ( crons[i].IsWaitingServer )
			{
				return;
			}
		}
		
		bool serverCallMade = false;
		for ( int i = 0 ; i < crons.Length ; i++ )
		{
			if ( crons[i].Update() )
			{
				serverCallMade = true;
				break;
			}
		}
		
		// The throttle is set only when no call was made. After a call, the IsWaitingServer check
		// holds every cron back until the reply. The check interval is 10 seconds in battle and 1
		// second elsewhere.
		if ( !serverCallMade ) 
		{
			if ( MonoBehaviorSingleton<GameLogic>.Instance.State == GameState.PlayingBattle )
			{
				nextUpdateTime = Time.realtimeSinceStartup + 10f;
			}
			else
			{
				nextUpdateTime = Time.realtimeSinceStartup + 1f;
			}
		}
	}
}
