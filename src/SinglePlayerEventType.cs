/// <summary>
/// When a campaign battle event happens (wire key EventType); the values come from the data only.
/// </summary>
public enum SinglePlayerEventType
{
}
