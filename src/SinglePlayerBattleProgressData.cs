/*
 * Records how many times one single-player battle was won, and parses such records from MiniJSON,
 * either singly or from an ArrayList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SinglePlayerBattleProgressData {
	public string SinglePlayerId;
	public int WonCount;
	
	public SinglePlayerBattleProgressData() {
	}

	public static SinglePlayerBattleProgressData FromJson(object jsonObj) {
		if (!(jsonObj is Hashtable)) {
			return null;
		}
		Hashtable json = (Hashtable)jsonObj;
		// A missing WonCount reads as 0.
		return new SinglePlayerBattleProgressData {
			SinglePlayerId = MiniJSONUtils.GetString(json, "SinglePlayerId", string.Empty),
			WonCount = MiniJSONUtils.GetInt32(json, "WonCount", 0)
		};
	}

	/// <summary>
	/// Elements that are not Hashtables are skipped. jsonArray itself must not be null, because
	/// foreach over it would throw.
	/// </summary>
	public static List<SinglePlayerBattleProgressData> FromJsonArray(ArrayList jsonArray) {
		List<SinglePlayerBattleProgressData> progressDataList = new List<SinglePlayerBattleProgressData>();
		foreach (object jsonObj in jsonArray) {
			SinglePlayerBattleProgressData progressData = SinglePlayerBattleProgressData.FromJson(jsonObj);
			if (progressData != null) {
				progressDataList.Add(progressData);
			}
		}
		return progressDataList;
	}
}
