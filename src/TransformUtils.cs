using UnityEngine;

/// <summary>
/// Placing one transform at another.
/// </summary>
public static class TransformUtils
{
	/// <summary>
	/// Makes child a child of parent, at the parent's position and rotation.
	/// </summary>
	public static void Bind(Transform child, Transform parent)
	{
		child.SetParent(parent, false);
		child.localPosition = Vector3.zero;
		child.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Puts to at from's world position and rotation.
	/// </summary>
	public static void Copy(Transform from, Transform to)
	{
		to.position = from.position;
		to.rotation = from.rotation;
	}
}
