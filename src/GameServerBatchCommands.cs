/*
 * Builds the Hashtable for one batch request. It holds the cookie, the player id and every
 * command, with each command turned into its id, name and a copy of its parameters. The result is
 * nested Hashtables and ArrayLists ready for JSON encoding.
 */
using UnityEngine;
using System.Collections;

public class GameServerBatchCommands {

	public string cookie = string.Empty;
	public string playerId = string.Empty;
	/// <summary>
	/// This must be set before ToJson is called, because ToJson walks it without a null check.
	/// Commands keep their array order.
	/// </summary>
	public GameServerCommand[] commands;
	
	public GameServerBatchCommands() {
	}
	
	public object ToJson() {
		Hashtable hash = new Hashtable();
		
		hash.Add("cookie", cookie);
		hash.Add("playerId", playerId);
		hash.Add("commands", CommandsToJson(commands));
		
		return hash;
	}
	
	private static object CommandsToJson(GameServerCommand[] commands) {
		ArrayList commandsArray = new ArrayList();
		for(int i = 0; i < commands.Length; i++) {
			commandsArray.Add( CommandToJson(commands[i]) );
		}
		return commandsArray;
	}
	
	private static object CommandToJson(GameServerCommand command) {
		Hashtable hash = new Hashtable();
		hash.Add("id", command.Id);
		hash.Add("name", command.Name);
		hash.Add("parameters", ParametersToJson(command.Parameters));
		return hash;
	}
	
	private static object ParametersToJson(System.Collections.Generic.Dictionary<string, object>  parameters) {
		Hashtable hash = new Hashtable();
		foreach(System.Collections.Generic.KeyValuePair<string, object>  keyValue in parameters) {
			// Every parameter value is copied as is, so each value must already be something the
			// JSON encoder can handle.
			hash.Add(keyValue.Key, keyValue.Value);
		}
		return hash;
	}
}
