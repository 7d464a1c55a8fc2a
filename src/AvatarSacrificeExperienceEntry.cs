/*
 * Links an avatar id and a faction type string to the percentage of experience granted on
 * sacrifice, read from JSON with empty strings and 0 as fallbacks.
 */
using System.Collections;
using UnityEngine;

public class AvatarSacrificeExperienceEntry : MasterListEntry
{
	public string AvatarId;
	public string FactionType;
	public int ExperiencePercent;

    public override void InitFromJson(Hashtable ht)
    {
        base.InitFromJson(ht);

        AvatarId = MiniJSONUtils.GetString(ht, "AvatarId", string.Empty);
        FactionType = MiniJSONUtils.GetString(ht, "FactionType", string.Empty);
        ExperiencePercent = MiniJSONUtils.GetInt32(ht, "ExperiencePercent", 0);
    }
}
