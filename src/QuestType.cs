/// <summary>
/// Kind of quest (wire key QuestType).
/// </summary>
public enum QuestType
{
	Arena = 0,
	Crusade = 1
}
