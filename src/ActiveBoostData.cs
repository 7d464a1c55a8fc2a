/*
 * Records a timed boost by id, with a start time and an expiration time. It answers whether the
 * boost is running at a given server time and how much time is left.
 */
using System;
using System.Collections;

public class ActiveBoostData
{
	public string BoostId;
	
	public int ExpirationTime;
	
	public int StartTime;
	
	public ActiveBoostData()
	{
	}

	public ActiveBoostData( string boostId, int startTime, int expirationTime )
	{
		BoostId = boostId;
		ExpirationTime = expirationTime;
		StartTime = startTime;
	}
	
	/// <summary>
	/// The entry is looked up in the master list on every read and is not cached here.
	/// </summary>
	public BoostEntry BoostEntry
	{
		get { return MasterList<BoostMasterList, BoostEntry>.Instance.GetEntryById( BoostId ); }
	}

	/// <summary>
	/// The start bound is inclusive and the expiration bound exclusive: at serverTime equal to
	/// ExpirationTime the boost counts as inactive.
	/// </summary>
	public bool IsActive( int serverTime )
	{
		return StartTime <= serverTime && serverTime < ExpirationTime;
	}
	
	/// <summary>
	/// The result is clamped at zero. With ExpirationTime 100, a serverTime of 40 gives 60 and a
	/// serverTime of 130 gives 0. StartTime is not checked, so a boost that has not started still
	/// reports the full time until expiration.
	/// </summary>
	public int GetRemainingTime( int serverTime )
	{
		return Math.Max( ExpirationTime - serverTime, 0 );
	}
	
	/// <summary>
	/// Only BoostId and ExpirationTime are read, so StartTime stays 0. For non-negative times,
	/// IsActive then depends only on ExpirationTime.
	/// </summary>
	public static ActiveBoostData FromJson( object jsonObj )
	{
		if ( !( jsonObj is Hashtable ) )
		{	
			return null;
		}
		
		Hashtable json = (Hashtable)jsonObj;
		return new ActiveBoostData()
		{
			BoostId = MiniJSONUtils.GetString( json, "BoostId", string.Empty ),
			ExpirationTime = MiniJSONUtils.GetInt32( json, "ExpirationTime", 0 )
		};
	}
}
