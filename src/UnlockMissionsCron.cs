/*
 * Every 3 seconds or so in Main state, asks the mission master list for unlocked missions and
 * starts each one on the server. Validate and CallServer each query the list, and CallServer uses
 * the second result.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnlockMissionsCron : Cron
{
	/// <summary>
	/// This list is passed to GetUnlockedMissions on each query and reassigned from its result, so
	/// the same instance can be reused.
	/// </summary>
	private List<MissionEntry> unlockedMissions = new List<MissionEntry>();
	
	public UnlockMissionsCron() : base( 3f )
	{
	}
	
	protected override bool Validate()
	{
		return MonoBehaviorSingleton<GameLogic>.Instance.State == GameState.Main &&
				MasterList<MissionMasterList, MissionEntry>.Instance.GetUnlockedMissions( unlockedMissions ).Count > 0;
	}
	
	protected override void CallServer()
	{
		unlockedMissions = MasterList<MissionMasterList, MissionEntry>.Instance.GetUnlockedMissions( unlockedMissions );
		for ( int i = 0 ; i < unlockedMissions.Count ; i++ )
		{
			// Only the final StartMission gets a callback, and the earlier ones pass null.
			// SetServerResponseReceived therefore runs once, when the last mission's reply
			// arrives.
			if ( i == unlockedMissions.Count - 1 )
			{
				MonoBehaviorSingleton<GameServer>.Instance.StartMission( 
					unlockedMissions[ i ],
					MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), 
					OnLastMissionStarted );
			}
			else
			{
				MonoBehaviorSingleton<GameServer>.Instance.StartMission( 
					unlockedMissions[ i ],
					MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), 
					null );
			}
		}
	}
	
	private void OnLastMissionStarted( bool res )
	{
		SetServerResponseReceived();
	}
}
