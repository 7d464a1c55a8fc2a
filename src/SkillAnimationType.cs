/// <summary>
/// Animation a hero plays for a skill.
/// </summary>
public enum SkillAnimationType
{
	Basic,
	Skill1,
	Skill2,
	Skill3
}
