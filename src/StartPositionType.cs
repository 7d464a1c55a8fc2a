/// <summary>
/// Side a world map start position is for.
/// </summary>
public enum StartPositionType
{
	Player,
	Enemy
}
