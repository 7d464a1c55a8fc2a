/*
 * Collects game server commands for a batch, hands them out as an array, and sends each response
 * to the command whose Id matches it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameServerCommandQueue
{
	private List<GameServerCommand> commands;

	public GameServerCommandQueue()
	{
		commands = new List<GameServerCommand>();
	}
	
	public bool IsEmpty
	{
		get { return commands.Count == 0; }
	}

	public void EnqueueCommand( GameServerCommand command )
	{
		commands.Add( command );
	}

	public GameServerCommand[] GetCommands()
	{
		return commands.ToArray();
	}

	/// <summary>
	/// Each command is cleared, which drops its callbacks and parameters, before the list itself is
	/// emptied.
	/// </summary>
	public void ClearCommands()
	{
		for ( int i = 0 ; i < commands.Count ; i++ )
		{
			commands[i].Clear();
		}
		commands.Clear();
	}
	
	/// <summary>
	/// Each response searches the list in order, so if two commands share an Id, only the first
	/// handles it. A response with no matching Id is ignored. Commands stay queued until
	/// ClearCommands runs.
	/// </summary>
	public void HandleResponses( GameServerCommandResponse[] responses )
	{
		for ( int i = 0 ; i < responses.Length ; i++ )
		{
			GameServerCommandResponse response = responses[i];
			
			for ( int j = 0 ; j < commands.Count ; j++ )
			{
				GameServerCommand command = commands[j];
				
				if ( command.Id == response.Id )
				{
					command.HandleResponse( response );
					break;
				}
			}
		}
	}	
}
