// Stands in for Fyber's bundled LitJson namespace; src only names it in a using line.
namespace FyberLitJson
{
	/// <summary>A referenced assembly shows a namespace only through a type in it.</summary>
	internal static class NamespaceMarker
	{
	}
}
