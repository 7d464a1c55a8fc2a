/*
 * Holds a projectile's hit sounds and plays the one matching a sound type through the SoundManager
 * singleton. The sound follows a transform when one is given.
 */
using UnityEngine;

public class ProjectileViewSounds : MonoBehaviour
{
    public SoundPropDynamic hitNormalSound;
    public SoundPropDynamic hitCriticalSound;

    public void Awake()
    {
        // Missing sounds are only logged, with the object passed as context so the editor can
        // highlight it.
        if (!hitNormalSound)
        {
            Debug.LogWarning("Missing hitNormalSound in " + gameObject, gameObject);
        }

        if (!hitCriticalSound)
        {
            Debug.LogWarning("Missing hitCriticalSound in " + gameObject, gameObject);
        }
    }

    public SoundChannel PlaySound(ProjectileSoundType soundType, Transform transformToFollow)
    {
        // Without a transform, the sound plays unattached through the PlayFx overload that takes
        // only the sound.
        if (transformToFollow)
        {
            return MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(GetSound(soundType), transformToFollow);
        }
        else
        {
            return MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(GetSound(soundType));
        }
    }

    protected SoundPropDynamic GetSound(ProjectileSoundType type)
    {
        switch (type)
        {
            case ProjectileSoundType.HIT_NORMAL:
                return hitNormalSound;
            case ProjectileSoundType.HIT_CRITICAL:
                return hitCriticalSound;
        }

        // Sound types not listed above map to null.
        return null;
    }

    public void PreLoadAssets()
    {
    }
}
