/*
 * Represents one named request to the game server: a parameter dictionary plus callbacks for
 * success and failure. Responses are matched to commands by Id. HandleResponse first lets a
 * subclass validate an Ok response, then on Ok passes the result of OnResponseOk as userData to
 * the success callback. On any other status it reports the error to GameServer and then calls the
 * error callback. Clear releases the parameters, callbacks and name, after which the command
 * cannot be used again.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameServerCommand
{
	public const string PARAMETER_ERROR_DESCRIPTION = "error_description";

	public delegate void OnResponseOkDelegate( Dictionary<string, object> parameters, object userData );
	public delegate void OnResponseErrorDelegate( GameServerCommandResponseStatus status, string errorDescription );

	private string name;
	private int id;
	private Dictionary<string, object> commandParameters = new Dictionary<string, object>();
	private OnResponseOkDelegate onResponseOkCallback;
	private OnResponseErrorDelegate onResponseErrorCallback;	
	protected DebugInfoData debugInfo;
	/// <summary>
	/// Only a subclass can change this value. Other code can only read it through
	/// RegisterDebugInfoWhen.
	/// </summary>
	protected GameServerCommandRegisterDebugInfoWhen registerDebugInfoWhen = GameServerCommandRegisterDebugInfoWhen.BeforeEnqueue;
	
	public GameServerCommand( string name )
	{
		this.name = name;
	}

	public string Name
	{
		get { return name; }
	}

	public int Id
	{
		get { return id; }
		set { id = value; }
	}

	public DebugInfoData DebugInfo
	{
		get { return debugInfo; }
		set { debugInfo = value; }
	}

	public GameServerCommandRegisterDebugInfoWhen RegisterDebugInfoWhen
	{
		get { return registerDebugInfoWhen; }
	}

	public virtual bool IsLoginCommand
	{
		get { return false; }
	}
	
	/// <summary>
	/// The callbacks can only be written, not read back. Assigning one replaces the previous
	/// callback rather than adding to it.
	/// </summary>
	public OnResponseOkDelegate OnResponseOkCallback
	{
		set { onResponseOkCallback = value; }
	}

	public OnResponseErrorDelegate OnResponseErrorCallback
	{
		set { onResponseErrorCallback = value; }
	}

	public Dictionary<string, object> Parameters
	{
		get { return commandParameters; }
	}

	public void HandleResponse( GameServerCommandResponse response )
	{
		if ( response.Status == GameServerCommandResponseStatus.Ok )
		{
			ValidateResponse( response );
		}

		// Status is checked a second time because ValidateResponse may call SetError on the
		// response and turn an Ok into an error. This second check sees that change.
		if ( response.Status == GameServerCommandResponseStatus.Ok )
		{
			object userData = OnResponseOk( response.Parameters );

			if ( onResponseOkCallback != null )
			{
				onResponseOkCallback( response.Parameters, userData );
			}
		}
		else
		{
			string errorDescription = string.Empty;
			if ( response.Parameters != null && response.Parameters.ContainsKey( PARAMETER_ERROR_DESCRIPTION ) )
			{
				errorDescription = (string)response.Parameters[ PARAMETER_ERROR_DESCRIPTION ];
			}
			
			// The error goes to GameServer before the command's own error callback runs, and the
			// message includes the concrete command type's name.
			MonoBehaviorSingleton<GameServer>.Instance.SetError( 
				"Error from server handling " + this.GetType().Name + ": " + errorDescription,
				GameServerErrorType.Error );
			
			if ( onResponseErrorCallback != null )
			{
				onResponseErrorCallback( response.Status, errorDescription );
			}
		}
	}

	protected virtual void ValidateResponse( GameServerCommandResponse response ) 
	{
	}

	/// <summary>
	/// By default userData is the same response dictionary. A subclass can return a parsed object
	/// instead.
	/// </summary>
	protected virtual object OnResponseOk( Dictionary<string, object> responseParameters )
	{
		return responseParameters;
	}

	public virtual void Clear()
	{
		if ( commandParameters != null )
		{
			commandParameters.Clear();
		}
		onResponseOkCallback = null;
		onResponseErrorCallback = null;
		// After this, Parameters returns null and Name returns null.
		commandParameters = null;
		name = null;
	}
}
