/*
 * Picks a random transform from an inspector-assigned array, or returns null when the array is
 * null or empty.
 */
using System;
using UnityEngine;

public class AvatarHitTransforms : MonoBehaviour
{
	public Transform[] transforms;
	
	public Transform GetRandomHitTransform()
	{
		if (transforms != null && transforms.Length > 0)
		{
			return transforms[UnityEngine.Random.Range(0, transforms.Length)];
		}
		
		return null;
	}
}
