// Stand-in for Unity's UnityEngine.Networking namespace: src imports it but uses none of its types.
namespace UnityEngine.Networking
{
	// Only makes the namespace exist in the assembly.
	internal static class NamespaceMarker
	{
	}
}
