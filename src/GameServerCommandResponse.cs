/*
 * Holds one server reply: the command Id it answers, a status and a parameter dictionary. SetError
 * can turn the reply into a failure that carries a description.
 */
using System.Collections.Generic;

public class GameServerCommandResponse
{
	private int id;
	private GameServerCommandResponseStatus status;
	private Dictionary<string, object> parameters;

	public GameServerCommandResponse( int id, GameServerCommandResponseStatus status, Dictionary<string, object> parameters )
	{
		this.id = id;
		this.status = status;
		this.parameters = parameters;
	}

	public int Id
	{
		get { return id; }
	}

	public Dictionary<string, object> Parameters
	{
		get { return parameters; }
	}

	public GameServerCommandResponseStatus Status
	{
		get { return status; }
	}

	/// <summary>
	/// The description is stored under the key that GameServerCommand.HandleResponse reads.
	/// Dictionary.Add throws if that key is already present, so a second call throws, and
	/// parameters must not be null.
	/// </summary>
	public void SetError( string description )
	{		
		status = GameServerCommandResponseStatus.Error;
		parameters.Add( GameServerCommand.PARAMETER_ERROR_DESCRIPTION, description );
	}
}
