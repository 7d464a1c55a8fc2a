/*
 * Holds the inspector settings for a projectile prefab. BuildProjectileView adds the
 * ProjectileView subclass matching type to this same GameObject, and ProjectileView.Initialize
 * later reads these fields.
 */
using UnityEngine;

public class ProjectileViewInfo : MonoBehaviour
{
    public PoolableParticles muzzleEffectPrefab;

    public ProjectileType type;

    public Transform scalableRayTransform;

    /// <summary>
    /// The default curve maps flight progress 0..1 straight onto ray scale 0..1.
    /// </summary>
    public AnimationCurve rayScaleCurve = AnimationCurve.Linear(0, 0, 1, 1);

    public bool destroyOnHit = true;

    public static ProjectileView BuildProjectileView(ProjectileViewInfo info)
    {
        switch (info.type)
        {
            case ProjectileType.Normal:
                return info.gameObject.AddComponent<ProjectileView>();
            case ProjectileType.Ray:
                return info.gameObject.AddComponent<RayProjectileView>();
        }

        // Any other type value adds no component and returns null.
        return null;
    }

    public void Preload()
    {
        // Only the muzzle effect is preloaded here.
        PreLoadUtils.PreLoadEffect(muzzleEffectPrefab);
    }

    public void RefreshRenderers()
    {
        // Refresh materials of child "received damage flash" renderers
        Renderer[] renderers = this.gameObject.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            MonoBehaviorSingleton<MaterialConstants>.Instance.RefreshRendererMaterial(renderers[i]);
        }
    }
}
