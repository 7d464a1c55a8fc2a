/// <summary>
/// Compile-time debug switches for the simulation and game server, both off.
/// </summary>
public class DebugConstants
{
	public const bool DEBUG_SIMULATION = false;
	public const bool DEBUG_GAME_SERVER = false;
}
