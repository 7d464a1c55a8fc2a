/// <summary>
/// Constants of the game server's time.
/// </summary>
public static class GameServerConstants
{
	public const int SecondsInDay = 86400;
}
