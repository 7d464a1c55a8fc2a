/*
 * Indexes sacrifice-experience rows by avatar id and then by faction type. Looking up the
 * percentage for an avatar sacrificed toward a target faction then takes two dictionary lookups.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvatarSacrificeExperienceMasterList : MasterList<AvatarSacrificeExperienceMasterList, AvatarSacrificeExperienceEntry>
{
	Dictionary<string, Dictionary<string, AvatarSacrificeExperienceEntry>> entriesByAvatarIdAndFactionId;

	public AvatarSacrificeExperienceMasterList() : base("avatarsSacrificeExperience") {}

	/// <summary>
	/// A missing avatar or a missing faction yields 100, so only the pairs listed in the data
	/// change the experience percentage.
	/// </summary>
	public int GetSacrificePercentByTargetFaction(string avatarId, string targetFactionId)
	{
		if (entriesByAvatarIdAndFactionId.ContainsKey(avatarId))
		{
			Dictionary<string, AvatarSacrificeExperienceEntry> avatarExp = entriesByAvatarIdAndFactionId[avatarId];
			if (avatarExp.ContainsKey(targetFactionId))
			{
				AvatarSacrificeExperienceEntry entry = avatarExp[targetFactionId];
				return entry.ExperiencePercent;
			}
		}
		return 100;
	}

	#region implemented abstract members of MasterList

	protected override void OnInit()
	{
		entriesByAvatarIdAndFactionId = new Dictionary<string, Dictionary<string, AvatarSacrificeExperienceEntry>>();

		foreach (AvatarSacrificeExperienceEntry exp in this.Entries)
		{
			if (!entriesByAvatarIdAndFactionId.ContainsKey(exp.AvatarId))
			{
				entriesByAvatarIdAndFactionId.Add (exp.AvatarId, new Dictionary<string, AvatarSacrificeExperienceEntry>());
			}
			// A second row with the same avatar id and faction type makes Dictionary.Add throw,
			// which stops indexing of the remaining rows.
			entriesByAvatarIdAndFactionId[exp.AvatarId].Add (exp.FactionType, exp);
		}
	}
	#endregion //override members of MasterList

}
