/*
 * Base class for guild crons. Validate is sealed and asks ValidateGuildCron only when guilds are
 * enabled, the player has guild data and the game is in Main state, so a subclass can read
 * GuildData without checking for null.
 */
using UnityEngine;

public abstract class GuildCron : Cron
{
	public GuildCron( float delay ) : base( delay )
	{
	}
	
	protected sealed override bool Validate()
	{
		if ( !GameData.Instance.PlayerData.IsGuildEnabled )
		{
			return false;
		}
		
		if ( GameData.Instance.PlayerData.GuildData == null )
		{
			return false;
		}
		
		if ( MonoBehaviorSingleton<GameLogic>.Instance.State != GameState.Main )
		{
			return false;
		}
			
		return ValidateGuildCron();
	}
	
	protected abstract bool ValidateGuildCron();
}
