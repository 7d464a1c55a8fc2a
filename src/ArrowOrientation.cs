/// <summary>Which way the tutorial arrow points.</summary>
public enum ArrowOrientation
{
	Down,
	Up,
	Left,
	Right
}
