/*
 * Pairs a skill entry with a level, so that ToString yields that level's formatted description.
 */
using UnityEngine;

public class SkillDescriptionProxy {

	private SkillEntry skill;

	private int skillLevel;
	 
	public SkillDescriptionProxy(SkillEntry entry, int skillLevel) {
		skill = entry;
		this.skillLevel = skillLevel;
	}

	public override string ToString ()
	{
		return skill.GetNiceDescription( skillLevel );
	}
}
