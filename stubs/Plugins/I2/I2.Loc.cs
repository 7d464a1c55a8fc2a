// Stands in for the I2 Localization plugin's namespace; src only names it in using lines.
namespace I2.Loc
{
	/// <summary>A referenced assembly shows a namespace only through a type in it.</summary>
	internal static class NamespaceMarker
	{
	}
}
