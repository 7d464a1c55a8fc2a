/// <summary>
/// Kind of a rune stat (wire key Type).
/// </summary>
public enum RuneStatType
{
	Main = 0,
	Prefix = 1,
	Secondary = 2
}
