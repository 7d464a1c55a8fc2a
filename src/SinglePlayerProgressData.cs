/*
 * Tracks which single-player battles have been won. It keeps one progress record per battle id in
 * a dictionary, which FromJson fills from the "Battles" array and the Set methods edit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SinglePlayerProgressData {
	private Dictionary<string, SinglePlayerBattleProgressData> BattlesDict = new Dictionary<string, SinglePlayerBattleProgressData>();

	public SinglePlayerProgressData() {
	}

	/// <summary>
	/// A battle counts as won when its record exists with WonCount above 0; an unknown id is not
	/// won.
	/// </summary>
	public bool GetWon(string singlePlayerId) {
		SinglePlayerBattleProgressData progressData;
		if (BattlesDict.TryGetValue(singlePlayerId, out progressData)) {
			return progressData.WonCount > 0;
		}
		return false;
	}
	
	/// <summary>
	/// Creates the record on the first win. WonCount is set to 1 rather than incremented, so
	/// repeated wins leave it at 1.
	/// </summary>
	public void SetWon(string singlePlayerId) {
		SinglePlayerBattleProgressData progressData = null;
		if(BattlesDict.ContainsKey(singlePlayerId))
			progressData = BattlesDict[singlePlayerId];

		if (progressData == null) {
			progressData = new SinglePlayerBattleProgressData();
			progressData.SinglePlayerId = singlePlayerId;
			progressData.WonCount = 0;
			BattlesDict.Add(progressData.SinglePlayerId, progressData);
		}
		progressData.WonCount = 1;
	}

	/// <summary>
	/// Removes the whole record instead of zeroing WonCount, so a later GetWon finds nothing.
	/// </summary>
	public void SetNotWon(string singlePlayerId) {
		if (BattlesDict.ContainsKey(singlePlayerId))
			BattlesDict.Remove(singlePlayerId);
	}

	public void Clear() {
		BattlesDict.Clear();
	}
	
	public static SinglePlayerProgressData FromJson(object jsonObj) {
		if (!(jsonObj is Hashtable)) {
			return null;
		}
		Hashtable json = (Hashtable) jsonObj;
		SinglePlayerProgressData progressData = new SinglePlayerProgressData();
		List<SinglePlayerBattleProgressData> battlesProgressData = SinglePlayerBattleProgressData.FromJsonArray(MiniJSONUtils.GetArrayList(json, "Battles", new ArrayList()));
		// Dictionary.Add throws ArgumentException if two records share a SinglePlayerId.
		foreach (SinglePlayerBattleProgressData battleProgressData in battlesProgressData) {
			progressData.BattlesDict.Add(battleProgressData.SinglePlayerId, battleProgressData);
		}
		return progressData;
	}
}
