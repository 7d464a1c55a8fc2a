/// <summary>
/// Skills data, key SkillCategory: what a skill does, which the battle AI weighs.
/// </summary>
public enum SkillCategory
{
	Attack = 0,
	Buff = 1,
	Heal = 2,
	Disable = 3,
	Dispel = 4
}
