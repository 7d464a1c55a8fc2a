/*
 * Collects, per base avatar id, the localized dialog keys that exist in the HeroDialog table, and
 * returns a random line from them. ReadDialogIds probes <id>_DIALOG1, _DIALOG2 and so on until the
 * first missing text, so the numbering must be consecutive. An avatar without a first key gets no
 * entry. Until ReadDialogIds runs, HasDialoge is false and GetRandomDialog returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroDialogManager : MonoBehaviorSingleton<HeroDialogManager>
{
	public int minFrequency = 10;
	public int maxFrequency = 60;
	public int teamHeroInfoFrequencyMultiplier = 2;

	Dictionary<string, string[]> dialogIds = new Dictionary<string, string[]>();

	public void ReadDialogIds()
	{
		dialogIds.Clear();
		Dictionary<string, List<string>> tempDict = new Dictionary<string, List<string>>();
		for (int i = 0; i < MasterList<AvatarMasterList, AvatarEntry>.Instance.Entries.Count; i++)
		{
			var entry = MasterList<AvatarMasterList, AvatarEntry>.Instance.Entries[i];
			string avatarBaseId = entry.BaseAvatarId;

			int idNum = 1;

			while (true)
			{
				string potentialKey = avatarBaseId + "_DIALOG" + idNum;
				if (GUI3DLocalization.Instance.GetText("HeroDialog", potentialKey, null) != null)
				{
					if (!tempDict.ContainsKey(avatarBaseId))
					{
						tempDict.Add(avatarBaseId, new List<string>());
					}
					tempDict[avatarBaseId].Add(potentialKey);
					idNum+=1;
				}
				else
				{
					break;
				}
			}
		}

		foreach (var key in tempDict)
		{
			dialogIds.Add (key.Key, key.Value.ToArray());
		}
	}

	public bool HasDialoge(string avatarBaseId)
	{
		return dialogIds.ContainsKey(avatarBaseId);
	}

	public string GetRandomDialog(string avatarBaseId)
	{
		if (!dialogIds.ContainsKey(avatarBaseId))
		{
			return null;
		}
		// Integer Random.Range excludes its maximum, so with 3 keys the index is 0, 1 or 2; the
		// localized text is returned, not the key.
		return GUI3DLocalization.Instance.GetText("HeroDialog", dialogIds[avatarBaseId][UnityEngine.Random.Range(0, dialogIds[avatarBaseId].Length)], null);
	}
}
