/*
 * Resolves each avatar's skill id strings into skill entry references when the list initializes.
 * For each avatar, up to four active skill ids are looked up in slot order in the skill master
 * list and appended to ActiveSkills. The leader skill id fills LeaderSkill. AllSkills is then
 * rebuilt from both. Empty ids are skipped silently, while ids with no matching skill are logged
 * and left out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AvatarMasterList : MasterList<AvatarMasterList, AvatarEntry>
{
	public const string GENERIC_AVATAR_ID = "gunner";

	public AvatarMasterList() : base("avatars")
	{
	}

	protected override void OnInit()
	{
		// _Replace skill IDs with skill entry references

		foreach(AvatarEntry entry in this.Entries)
		{
			// Clearing first means a repeated initialization does not add the same skills a second
			// time.
			entry.ActiveSkills.Clear(); // Do not allocate during the Update loop.
			//Load all the Active Skills 
			if(!string.IsNullOrEmpty(entry.Skill1Id))
			{
				SkillEntry skill = MasterList<SkillMasterList, SkillEntry>.Instance.GetEntryById(entry.Skill1Id); 
				if (skill == null)
				{
					Debug.LogError(String.Format("Avatar '{0}': No skill entry with id '{1}' found", entry.Id, entry.Skill1Id));
				}
				else
				{
					entry.ActiveSkills.Add (skill);
				}
			}
			if(!string.IsNullOrEmpty(entry.Skill2Id))
			{
				SkillEntry skill = MasterList<SkillMasterList, SkillEntry>.Instance.GetEntryById(entry.Skill2Id); 
				if (skill == null)
				{
					Debug.LogError(String.Format("Avatar '{0}': No skill entry with id '{1}' found", entry.Id, entry.Skill2Id));
				}
				else 
				{
					entry.ActiveSkills.Add (skill);
				}
			}
			if(!string.IsNullOrEmpty(entry.Skill3Id))
			{
				SkillEntry skill = MasterList<SkillMasterList, SkillEntry>.Instance.GetEntryById(entry.Skill3Id);
				if (skill == null)
				{
					Debug.LogError(String.Format("Avatar '{0}': No skill entry with id '{1}' found", entry.Id, entry.Skill3Id));
				} 
				else 
				{
					entry.ActiveSkills.Add (skill);
				}
			}
			if(!string.IsNullOrEmpty(entry.Skill4Id))
			{
				SkillEntry skill = MasterList<SkillMasterList, SkillEntry>.Instance.GetEntryById(entry.Skill4Id); 
				if (skill == null) {
					Debug.LogError(String.Format("Avatar '{0}': No skill entry with id '{1}' found", entry.Id, entry.Skill4Id));
				} 
				else 
				{
					entry.ActiveSkills.Add (skill);
				}
			}

			// LeaderSkill is only ever assigned here, never reset. An avatar whose leader id is
			// empty or unknown therefore keeps whatever value the field already held.
			if(!string.IsNullOrEmpty(entry.LeaderSkillId))
			{
				SkillEntry skill = MasterList<SkillMasterList, SkillEntry>.Instance.GetEntryById(entry.LeaderSkillId); 
				if (skill == null) {
					Debug.LogError(String.Format("Avatar '{0}': No skill entry with id '{1}' found", entry.Id, entry.LeaderSkillId));
				} 
				else 
				{
					entry.LeaderSkill = skill;
				}
			}

			// Holds the active skills in slot order, then the leader skill last. For example, with
			// skills 1 and 3 plus a leader set, AllSkills has three items, with skill 3 at index 1
			// and the leader at index 2.
			entry.AllSkills.Clear(); // Do not allocate during the Update loop.
			entry.AllSkills.AddRange(entry.ActiveSkills);

			if (entry.LeaderSkill != null)
				entry.AllSkills.Add (entry.LeaderSkill);


		}
	}
}
