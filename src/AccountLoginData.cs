/*
 * Builds the login request a client sends to the account service and parses that service's reply.
 * AccountLoginData.ToJson copies each public field into a Hashtable under a key equal to the
 * field's name, using MiniJSONUtils. AccountLoginResponseData.FromJson reads a parsed object back
 * into typed fields and gives every key a default, so a reply with keys missing still produces a
 * complete object.
 */
using UnityEngine;
using System.Collections;

public class AccountLoginData
{
	/// <summary>
	/// These four build types are the intended values for clientBuildType, but nothing in this
	/// class checks that the field holds one of them.
	/// </summary>
	public const string CLIENT_BUILD_TYPE_PRODUCTION = "production";
	public const string CLIENT_BUILD_TYPE_DEVELOPMENT = "dev";
	public const string CLIENT_BUILD_TYPE_LOCALIZATION = "localization";
	public const string CLIENT_BUILD_TYPE_QA = "qa";

	/// <summary>
	/// Each string starts empty, so ToJson never passes null for a field the caller left unset.
	/// </summary>
	public string playerId = string.Empty;
	public string token = string.Empty;
	public string accountAliasType = string.Empty;
	public string accountAliasId = string.Empty;
	public string accountAliasToken = string.Empty;
	public string clientPlatformId = string.Empty;
	public int clientVersion;
	public string clientLanguage = string.Empty;
	public string clientBuildType = string.Empty;

	public AccountLoginData()
	{
	}
	
	/// <summary>
	/// Each call builds a new Hashtable, so changing the result later does not touch this object.
	/// </summary>
	public Hashtable ToJson()
	{
		Hashtable jsonObj = new Hashtable();
		MiniJSONUtils.SetString( jsonObj, "playerId", playerId );
		MiniJSONUtils.SetString( jsonObj, "token", token );
		MiniJSONUtils.SetString( jsonObj, "accountAliasType", accountAliasType );
		MiniJSONUtils.SetString( jsonObj, "accountAliasId", accountAliasId );
		MiniJSONUtils.SetString( jsonObj, "accountAliasToken", accountAliasToken );
		MiniJSONUtils.SetString( jsonObj, "clientPlatformId", clientPlatformId );
		MiniJSONUtils.SetInt32( jsonObj, "clientVersion", clientVersion );
		MiniJSONUtils.SetString( jsonObj, "clientLanguage", clientLanguage );
		MiniJSONUtils.SetString( jsonObj, "clientBuildType", clientBuildType );
		return jsonObj;
	}
}

public class AccountLoginResponseData
{
	/// <summary>
	/// Returns null for anything that is not a Hashtable, null included, because "null is
	/// Hashtable" is false.
	/// </summary>
	public static AccountLoginResponseData FromJson( object jsonObj )
	{
		if ( !( jsonObj is Hashtable ) )
		{	
			return null;
		}
		
		Hashtable json = (Hashtable)jsonObj;
		// Absent keys fall back to their defaults: status Error, empty strings, false and 0. An
		// empty Hashtable therefore yields a response with status Error and no URLs or tokens.
		return new AccountLoginResponseData()
		{
			status = (AccountLoginResponseLoginStatus)MiniJSONUtils.GetInt32( json, "status", (int)AccountLoginResponseLoginStatus.Error ),
			errorDescription = MiniJSONUtils.GetString( json, "errorDescription", string.Empty ),
			shardId = MiniJSONUtils.GetString( json, "shardId", string.Empty ),
			gameServerUrl = MiniJSONUtils.GetString( json, "gameServerUrl", string.Empty ),
			chatServerUrl = MiniJSONUtils.GetString( json, "chatServerUrl", string.Empty ),
			playerId = MiniJSONUtils.GetString( json, "playerId", string.Empty ),
			accountServerToken = MiniJSONUtils.GetString( json, "accountServerToken", string.Empty ),
			gameServerToken = MiniJSONUtils.GetString( json, "gameServerToken", string.Empty ),
			synchronizedInCurrentPlatform = MiniJSONUtils.GetBool( json, "synchronizedInCurrentPlatform", false ),
			retryInTime = MiniJSONUtils.GetInt32( json, "retryInTime", 0 )
		};
	}
	
	/// <summary>
	/// The default matches the FromJson fallback, so an object built directly also reads as failed
	/// until status is set.
	/// </summary>
	public AccountLoginResponseLoginStatus status = AccountLoginResponseLoginStatus.Error;
	
	public string errorDescription = string.Empty;
	
	public string shardId = string.Empty;
	
	public string gameServerUrl = string.Empty;
	
	public string chatServerUrl = string.Empty;
	
	public string playerId = string.Empty;

	public string accountServerToken = string.Empty;
	
	public string gameServerToken = string.Empty;
	
	public bool synchronizedInCurrentPlatform;
	
	public int retryInTime;
}
