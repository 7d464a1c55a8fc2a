/// <summary>
/// Skills data, key SkillType. Passive and Leader skills both count as passive.
/// </summary>
public enum SkillType
{
	Active = 0,
	Passive = 1,
	Leader = 2
}
