/*
 * Parses shard records (id, name, description) from MiniJSON data, either one from a Hashtable or
 * many from an ArrayList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SimpleShardData {
	public string shardId;
	public string name;
	public string description;
	
	public SimpleShardData() {
	}

	public static SimpleShardData FromJson(object jsonObj) {
		if (!(jsonObj is Hashtable)) {
			return null;
		}
		Hashtable json = (Hashtable) jsonObj;
		// Missing keys become empty strings rather than null.
		return new SimpleShardData {
			shardId = MiniJSONUtils.GetString(json, "shardId", string.Empty),
			name = MiniJSONUtils.GetString(json, "name", string.Empty),
			description = MiniJSONUtils.GetString(json, "description", string.Empty)
		};
	}
	
	/// <summary>
	/// Returns null for input that is not an ArrayList. Elements that are not Hashtables are
	/// skipped, so the array can be shorter than the input.
	/// </summary>
	public static SimpleShardData[] FromJsonArray(object jsonObj) {
		if (!(jsonObj is ArrayList)) {
			return null;
		}
		ArrayList json = (ArrayList) jsonObj;
		List<SimpleShardData> result = new List<SimpleShardData>();
		for (int i = 0; i < json.Count; i++) {
			SimpleShardData item = SimpleShardData.FromJson(json[i]);
			if (item != null) {
				result.Add(item);
			}
		}
		return result.ToArray();
	}
}
