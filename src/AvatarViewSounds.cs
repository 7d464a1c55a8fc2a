/*
 * Maps each avatar sound type to an inspector-assigned sound asset and plays it through the
 * SoundManager singleton, following a transform when one is given. Awake only warns about missing
 * sounds; victoryAltSound is not among the fields it checks.
 */
using UnityEngine;

public class AvatarViewSounds : MonoBehaviour
{
	public SoundPropDynamic stepSound;
	public SoundPropDynamic painSound;
	public SoundPropDynamic victorySound;
	public SoundPropDynamic victoryAltSound;
	public SoundPropDynamic deathSound;
	public SoundPropDynamic groundHitSound;
	
	public SoundChannel PlaySound(AvatarSoundType soundType, Transform transformToFollow)
	{
		// Unity's object-to-bool conversion treats null and destroyed transforms as false, so both
		// fall back to the overload that follows nothing.
		if (transformToFollow)
		{
			return SoundManager.Instance.PlayFx(GetSound(soundType), transformToFollow);
		}
		else
		{
			return SoundManager.Instance.PlayFx(GetSound(soundType));
		}
	}
	
	protected SoundPropDynamic GetSound(AvatarSoundType type)
	{
		switch (type)
		{
			case AvatarSoundType.STEP:
				return stepSound;
			case AvatarSoundType.PAIN:
				return painSound;
			case AvatarSoundType.VICTORY:
				return victorySound;
			case AvatarSoundType.DEATH:
				return deathSound;
			case AvatarSoundType.GROUND_HIT:
				return groundHitSound;
			case AvatarSoundType.VICTORY_ALT:
				return victoryAltSound;
		}
		
		// Reached for any enum value not listed above, and PlaySound passes this null straight to
		// PlayFx, just as it does for an unassigned field.
		return null;
	}
	
	public void PreLoadAssets()
	{
	}
	
	public void Awake()
	{
		if (stepSound == null)
		{
			Debug.LogWarning("Missing stepSound in " + gameObject, gameObject);
		}
		
		if (painSound == null)
		{
			Debug.LogWarning("Missing painSound in " + gameObject, gameObject);
		}
		
		if (victorySound == null)
		{
			Debug.LogWarning("Missing victorySound in " + gameObject, gameObject);
		}
		
		if (deathSound == null)
		{
			Debug.LogWarning("Missing deathSound in " + gameObject, gameObject);
		}
		
		if (groundHitSound == null)
		{
			Debug.LogWarning("Missing groundHitSound in " + gameObject, gameObject);
		}
	}
}
