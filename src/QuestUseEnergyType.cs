/// <summary>
/// Which energy a quest uses (wire key UseEnegyType); the values come from the data only.
/// </summary>
public enum QuestUseEnergyType
{
}
