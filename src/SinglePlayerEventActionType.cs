/// <summary>
/// What a campaign battle event does (wire key ActionType); the values come from the data only.
/// </summary>
public enum SinglePlayerEventActionType
{
}
