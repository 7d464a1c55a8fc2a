/*
 * Moves a projectile from a shooter to a target over a fixed time, spawning a muzzle effect at
 * launch and a hit effect on arrival. Initialize must run before Shoot, because it copies the
 * effect prefabs and ray settings from a ProjectileViewInfo. Shoot records the start and end
 * points and starts the countdown. Update then runs that countdown each frame and calls the
 * OnUpdate hook, which subclasses override. When the countdown is done, Update spawns the hit
 * effect and destroys the object if destroyOnHit is set.
 */
using UnityEngine;

public class ProjectileView : MonoBehaviour
{
    // Project commonly uses common names for bone names which should be located
    // at weapon's projectile point.
    public const string PROJECTILE_BINDPOINT_BONE_NAME = "BP_Projectile";

    protected PoolableParticles muzzleEffectPrefab;
    protected PoolableParticles hitEffectPrefab;

    protected Transform scalableRayTransform;

    protected AnimationCurve rayScaleCurve;

    protected bool shot;
    protected float animationTime;

    protected bool destroyOnHit = true;

    protected EntityView fromEntity;
    protected EntityView toEntity;
    protected Vector3 fromPosition;
    protected Quaternion fromRotation;

    protected Vector3 toPosition;

    /// <summary>
    /// Kept apart from animationTime so that OnUpdate can work out what fraction of the flight is
    /// done.
    /// </summary>
    protected float shotDuration = 0.5f;

    public virtual bool IsAnimationComplete
    {
        get
        {
            // Complete once the countdown from Shoot reaches zero. Because animationTime starts at
            // 0, a projectile that was never shot also reads as complete.
            return animationTime <= 0;
        }
    }

    public void Awake()
    {
        OnAwake();
    }

    protected virtual void OnAwake()
    {
    }

    public void Initialize(ProjectileViewInfo info, SkillData skillData)
    {
        muzzleEffectPrefab = info.muzzleEffectPrefab;
        hitEffectPrefab = skillData.hitEffectPrefab;
        destroyOnHit = info.destroyOnHit;

        scalableRayTransform = info.scalableRayTransform;
        rayScaleCurve = info.rayScaleCurve;
    }

    public void Shoot(SkillData skillData, EntityView fromEntity, EntityView toEntity, float duration)
    {
        shot = true;
        this.fromEntity = fromEntity;
        this.toEntity = toEntity;
        animationTime = duration;
        shotDuration = duration;

        // The default start is one unit up and one unit ahead of the shooter. It is used when no
        // bind point bone is found.
        fromPosition = fromEntity.transform.position + Vector3.up + fromEntity.transform.forward;

        fromRotation = fromEntity.transform.rotation;

        // Only the exact path under a direct child named Model is searched.
        Transform fromProjectileBindPoint = fromEntity.transform.FindChild("Model/" + PROJECTILE_BINDPOINT_BONE_NAME);

        if (fromProjectileBindPoint)
        {
            fromPosition = fromProjectileBindPoint.position;
            fromRotation = fromProjectileBindPoint.rotation;
        }

        toPosition = toEntity.transform.position + Vector3.up;

        if (muzzleEffectPrefab)
        {
            PoolableParticles currentMuzzle = MonoBehaviorSingleton<EffectsFactory>.Instance.GetEffect(muzzleEffectPrefab);
            // The muzzle effect first takes the shooter's transform, then the bind point's
            // transform when one exists.
            TransformUtils.Copy(fromEntity.transform, currentMuzzle.transform);

            if (fromProjectileBindPoint)
            {
                TransformUtils.Copy(fromProjectileBindPoint, currentMuzzle.transform);
            }
        }

        OnShoot();
    }

    protected virtual void OnShoot()
    {
        transform.position = fromPosition;
        transform.rotation = Quaternion.LookRotation((toPosition - fromPosition).normalized);
    }

    public void Update()
    {
        if (!shot)
        {
            return;
        }

        // Clamping at zero keeps the fraction in OnUpdate from going past 1.
        if (animationTime > 0)
        {
            animationTime -= Time.deltaTime;

            if (animationTime < 0)
            {
                animationTime = 0;
            }
        }

        // If the target is gone, the flight ends at once and the hit effect below is skipped.
        if (!toEntity)
        {
            animationTime = 0;
        }

        this.OnUpdate();

        if (IsAnimationComplete)
        {
            if (destroyOnHit)
            {
                // hitEffect
                if (hitEffectPrefab && toEntity)
                {
                    PoolableParticles currentEffect = MonoBehaviorSingleton<EffectsFactory>.Instance.GetEffect(hitEffectPrefab);
                    TransformUtils.Copy(toEntity.transform, currentEffect.transform);
                    currentEffect.transform.position += Vector3.up;
                }

                // Without destroyOnHit the object stays, and Update keeps calling OnUpdate at the
                // end point.
                Destroy(gameObject);
            }
        }
    }

    protected virtual void OnUpdate()
    {
        if (shotDuration > 0)
        {
            // With a duration of 0.5 and 0.2 s left, the fraction is 1 - 0.4 = 0.6, so the
            // projectile sits 60% of the way to the target.
            transform.position = Vector3.Lerp(fromPosition, toPosition, 1 - (animationTime / shotDuration));
        }
    }
}
