/*
 * Base class for a periodic server poll that something else must tick by calling Update. Update
 * restarts the schedule when the game server's session cookie changes. When the scheduled time has
 * passed, or a force flag is set, and Validate agrees, Update marks the cron as waiting and calls
 * CallServer. A subclass must call SetServerResponseReceived from its reply callback, because that
 * clears the waiting state, schedules the next run and fires the one-shot callbacks. Without that
 * call, Update never calls the server again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public abstract class Cron
{
	private float minFirstDelay;
	private float maxFirstDelay;
	private float minDelay;
	private float maxDelay;

	private float nextUpdateTime;
	private bool waitingServer;
	protected bool forceNextUpdate;

	private string lastSessionCookie = null;
	private List<Action> callbacks = new List<Action>();

	/// <summary>
	/// Each delay gets plus or minus 10 percent jitter: a delay of 120 gives 108 to 132 seconds.
	/// The first-run bounds are currently the same as the repeat bounds.
	/// </summary>
	public Cron( float delay )
	{
		minFirstDelay = delay * 0.9f;
		maxFirstDelay = delay * 1.1f;
		minDelay = delay * 0.9f;
		maxDelay = delay * 1.1f;
	}
	
	/// <summary>
	/// Null callbacks and duplicates are ignored. Each callback runs once, after the next server
	/// response, and is then removed.
	/// </summary>
	public void AddCallback( Action callback )
	{
		if ( callback != null && !callbacks.Contains( callback ) )
		{
			callbacks.Add( callback );
		}
	}

	public bool IsWaitingServer
	{
		get { return waitingServer; }
	}

	public void ForceNextUpdate()
	{
		forceNextUpdate = true;
	}

	private void UpdateNextUpdateTime( bool firstTime )
	{
		if ( firstTime )
		{
			nextUpdateTime = Time.realtimeSinceStartup + UnityEngine.Random.Range( minFirstDelay, maxFirstDelay );
		}
		else
		{
			nextUpdateTime = Time.realtimeSinceStartup + UnityEngine.Random.Range( minDelay, maxDelay );
		}
		// The hook runs after nextUpdateTime is set, so subclasses can re-randomize their own
		// state for every new schedule.
		OnUpdateNextUpdateTime( firstTime );
	}

	protected virtual void OnUpdateNextUpdateTime( bool firstTime ) {}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	/// <returns>true if server call made, false if not.</returns>
	public bool Update()
	{
		// nextUpdateTime starts at 0. Restarting the schedule on a new cookie means a new session
		// waits one first delay instead of calling the server straight away.
		if ( lastSessionCookie != MonoBehaviorSingleton<GameServer>.Instance.GetSessionCookie() )
		{
			lastSessionCookie = MonoBehaviorSingleton<GameServer>.Instance.GetSessionCookie();
			UpdateNextUpdateTime( true );
		}

		if ( !waitingServer )
		{
			// Forcing skips the time check but not Validate. If Validate refuses, forceNextUpdate
			// stays set and applies on a later tick.
			if ( ( Time.realtimeSinceStartup > nextUpdateTime || forceNextUpdate ) && 
			    Validate() )
			{
				Debug.Log( "Cron: Calling " + this.GetType().Name );
				// Waiting is set before CallServer, so an Update that runs before the reply
				// arrives cannot issue a second call.
				waitingServer = true;
				forceNextUpdate = false;
				CallServer();
				return true;
			}
		}
		return false;
	}

	protected void SetServerResponseReceived()
	{
		Debug.Log( "Cron: Received " + this.GetType().Name );
		waitingServer = false;
		// The next run is timed from when the reply arrives, not from when the request was sent.
		UpdateNextUpdateTime( false );
		if ( callbacks.Count > 0 )
		{
			// The callbacks are copied and the list cleared before any of them run, so a callback
			// added during dispatch waits for the next response. An exception in one callback is
			// logged and the remaining callbacks still run.
			List<Action> tempCallbacks = new List<Action>( callbacks );
			callbacks.Clear();
			for ( int i = 0 ; i < tempCallbacks.Count ; i++ )
			{
				try
				{
					tempCallbacks[ i ]();
				}
				catch ( Exception e )
				{
					Debug.LogError( "Exception while dispatching callbacks for " + this.GetType().Name );
					Debug.LogException( e );
				}
			}
		}
	}
	
	protected virtual bool Validate() 
	{
		return true;
	} 
	
	protected abstract void CallServer();
}
