/*
 * Parses a decoded batch reply into its status, its timing fields and one
 * GameServerCommandResponse per command. Parsing is all-or-nothing: FromJson returns null rather
 * than a partial result if the status or responses key is missing, the responses value is not an
 * array, or any single command response is malformed.
 */
using UnityEngine;
using System.Collections;

public class GameServerBatchCommandsResponse {

	public int status;
	public int time;
	public int cpuTime;
	public GameServerCommandResponse[] responses;
	
	public GameServerBatchCommandsResponse() {
	}

	public static GameServerBatchCommandsResponse FromJson(object jsonObj) {
		if(! (jsonObj is Hashtable)) {
			return null;
		}
		
		Hashtable hashTable = (Hashtable) jsonObj;
		
		if(! hashTable.ContainsKey("status")) {
			return null;
		}
		
		if(! hashTable.ContainsKey("responses")) {
			return null;
		}
		
		GameServerBatchCommandsResponse result = new GameServerBatchCommandsResponse();
		
		// Only status and responses must exist as keys. time and cpuTime may be absent and fall
		// back to the 0 default passed here.
		result.status = MiniJSONUtils.GetInt32(hashTable, "status", 0);
		result.time = MiniJSONUtils.GetInt32(hashTable, "time", 0);
		result.cpuTime = MiniJSONUtils.GetInt32(hashTable, "cpuTime", 0);
		result.responses = ParseResponsesFromJson(hashTable["responses"]);
		if(result.responses == null) {
			return null;
		}
		
		return result;
	}
	
	private static GameServerCommandResponse[] ParseResponsesFromJson(object jsonObj) {
		if(! (jsonObj is ArrayList)) {
			return null;
		}
		
		ArrayList array = (ArrayList) jsonObj;
		// The array is sized up front and filled by index, so the responses keep the order of the
		// reply.
		GameServerCommandResponse[] result = new GameServerCommandResponse[ array.Count ];
		
		for(int i=0; i<array.Count; i++) {
			GameServerCommandResponse response = ParseResponseFromJson(array[i]);
			if(response == null) {
				return null;
			}
			result[i] = response;
		}
		
		return result;
	}
	
	private static GameServerCommandResponse ParseResponseFromJson(object jsonObj) {
		if(! (jsonObj is Hashtable)) {
			return null;
		}
		
		Hashtable hashTable = (Hashtable) jsonObj;
		
		if(! hashTable.ContainsKey("id")) {
			return null;
		}
		
		if(! hashTable.ContainsKey("status")) {
			return null;
		}
		
		if(! hashTable.ContainsKey("parameters")) {
			return null;
		}
		
		// Convert.ToInt32 accepts whatever numeric type the JSON decoder produced. The status
		// number is cast to GameServerCommandResponseStatus as it is.
		int id = System.Convert.ToInt32( hashTable["id"] );
		GameServerCommandResponseStatus status = (GameServerCommandResponseStatus) System.Convert.ToInt32( hashTable["status"] );
		// A parameters value that is not an object yields null parameters, but the response itself
		// is still created.
		System.Collections.Generic.Dictionary<string, object>  parameters = ParseParameters( hashTable["parameters"] );
		
		GameServerCommandResponse gameServerCommandResponse = new GameServerCommandResponse(id, status, parameters);
		
		return gameServerCommandResponse;
	}
	
	private static System.Collections.Generic.Dictionary<string, object>  ParseParameters(object jsonObj) {
		if(! (jsonObj is Hashtable)) {
			return null;
		}
		
		Hashtable hashTable = (Hashtable) jsonObj;
		System.Collections.Generic.Dictionary<string, object>  result = new System.Collections.Generic.Dictionary<string, object> ();
		
		// Each key is cast to string, and the values are carried over as decoded.
		foreach(DictionaryEntry pair in hashTable) {
			result.Add((string)pair.Key, pair.Value);
		}
		
		return result;
	}
	
}
