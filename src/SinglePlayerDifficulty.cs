/// <summary>
/// Campaign difficulty (wire key Difficulty); the values index the three-slot arrays of the map.
/// </summary>
public enum SinglePlayerDifficulty
{
	Normal = 0,
	Hard = 1,
	Nightmare = 2
}
