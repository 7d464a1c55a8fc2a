using UnityEngine;

/// <summary>
/// A sound asset set in the inspector (avatar and projectile sounds): just its clip. SoundManager
/// plays it as a 3D effect.
/// </summary>
public class SoundPropDynamic : ScriptableObject
{
	public AudioClip audioClip;
}
