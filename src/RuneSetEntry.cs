/*
 * Defines a rune set bonus loaded from JSON and builds its localized name and description. A set
 * that names a skill fills description placeholders from that skill's level-zero accumulated
 * stats. Otherwise the placeholder matching StatId is filled with Value.
 */
using System.Collections;

using Extensions;

public class RuneSetEntry : MasterListEntry
{
	public string SkillId;
	public int RequiredCount;
	public int Value;
	public string StatId;
	public RuneStatModifierType modifierType;
	public string Description;

	public bool HasStatIncrement
	{
		// Missing keys load as empty strings, so an absent StatId makes this false.
		get { return (!string.IsNullOrEmpty(this.StatId)); }
	}

	public bool HasScript
	{
		get { return (!string.IsNullOrEmpty(this.SkillId)); }
	}

	public override void InitFromJson(Hashtable ht)
	{
		base.InitFromJson(ht);

		this.SkillId = MiniJSONUtils.GetString(ht, "SkillId", string.Empty);
		this.RequiredCount = MiniJSONUtils.GetInt32(ht, "RequiredCount", 0);
		this.Value = MiniJSONUtils.GetInt32(ht, "Value", 0);
		this.StatId = MiniJSONUtils.GetString(ht, "StatId", string.Empty);
		this.modifierType = (RuneStatModifierType)MiniJSONUtils.GetInt32(ht, "ModifierType", 0);
		this.Description = MiniJSONUtils.GetString(ht, "Description", string.Empty);
	}

	/// <summary>
	/// Which branch runs depends only on SkillId being non-empty. StatId and Value are ignored when
	/// a skill is set.
	/// </summary>
	public string GetNiceDescription()
	{
		if (!this.HasScript)
		{
			string description = GUI3DLocalization.Instance.GetText("RuneSet", this.Description, string.Empty);

			// Only one placeholder is replaced. For example, StatId "ATK" with Value 15 turns
			// "{ATK}" into "15".
			description = description.Replace("{" + this.StatId + "}", this.Value.ToString());

			return description;
		}
		else
		{
			var skillEntry = MasterList<SkillMasterList, SkillEntry>.Instance.GetEntryById(this.SkillId);
			var description = GUI3DLocalization.Instance.GetText("RuneSet", this.Description, string.Empty);
			// Level 0 sums only the first level's stats, so the text shows the skill's first-level
			// values.
			var accumulatedStats = skillEntry.GetAccumulatedStats(0);

			for (int i = 0; i < accumulatedStats.Values.Count; i++)
			{
				TurnBattleSimulation.Stat currentStat = accumulatedStats.Values[i];
				description = description.Replace("{" + currentStat.statId + "}", currentStat.value.ToString());
			}

			return description;
		}
	}

	public GUI3DLocalizationTextProxy GetName()
	{
		// The key is the uppercased Id plus a suffix, so Id "fury" gives "FURY_SET_NAME".
		return new GUI3DLocalizationTextProxy("RuneSet", this.Id.ToUpper() + "_SET_NAME");
	}
}
