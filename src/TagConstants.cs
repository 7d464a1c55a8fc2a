/// <summary>
/// Holds the GUI tag name as a compile-time string constant.
/// </summary>
public class TagConstants
{
	public const string GUI = "GUI";
}
