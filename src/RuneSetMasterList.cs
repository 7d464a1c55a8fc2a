/*
 * Rune set entries whose OnInit checks each set's skill id against SkillMasterList and logs an
 * error for any id that does not resolve.
 */
using UnityEngine;

public class RuneSetMasterList : MasterList<RuneSetMasterList, RuneSetEntry>
{
	public RuneSetMasterList() : base("runeSet")
	{

	}

	protected override void OnInit()
	{
		foreach (RuneSetEntry item in Entries)
		{
			if (!string.IsNullOrEmpty(item.SkillId)) // Some sets don't have a skill
			{
				SkillEntry skillEntry = SkillMasterList.Instance.GetEntryById(item.SkillId);
				// The set stays in Entries and nothing is thrown; the error is only logged.
				if (skillEntry == null)
					Debug.LogError(string.Format("RuneSet '{0}': No skill entry with id '{1}' found", item.Id, item.SkillId));
			}
		}
	}
}
