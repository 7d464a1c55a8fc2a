/// <summary>
/// How a quest requirement compares (wire keys RequirementFilter1/2).
/// </summary>
public enum QuestRequirementFilterType
{
	Include = 0,
	Exclude = 1,
	Equal = 2,
	NotEqual = 3,
	Above = 4,
	AboveEqual = 5,
	Below = 6,
	BelowEqual = 7
}
