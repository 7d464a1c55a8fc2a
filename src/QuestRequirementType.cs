/// <summary>
/// What a quest requirement checks (wire keys RequirementType1/2).
/// </summary>
public enum QuestRequirementType
{
	HeroesCount = 0,
	HeroesLevel = 1,
	HeroesTags = 2,
	HeoresIds = 3
}
