/*
 * Stretches a ray along its local z axis from its prefab length to the shooter-to-target distance,
 * shaped by rayScaleCurve as the base countdown runs. The object is not moved along the path.
 */
using UnityEngine;

public class RayProjectileView : ProjectileView
{
    protected Vector3 fromScale;
    protected Vector3 targetScale;

    protected override void OnShoot()
    {
        base.OnShoot();

        // Change ray scale
        fromScale = scalableRayTransform.transform.localScale;
        float rayDistance = (toPosition - fromPosition).magnitude;

        targetScale = scalableRayTransform.transform.localScale;
        // Only z changes: for a target 8 units away, z becomes 8 while x and y keep their prefab
        // values.
        targetScale.z = rayDistance;

        scalableRayTransform.transform.localScale = Vector3.Lerp(fromScale, targetScale, 0f);
    }

    protected override void OnUpdate()
    {
        // A shotDuration of zero is treated as an already finished animation.
        float progress = shotDuration > 0f ? animationTime / shotDuration : 1f;
        // 1 - progress runs from 0 to 1 over the flight, so halfway through the curve is sampled
        // at 0.5.
        float scaleValue = rayScaleCurve.Evaluate(1 - progress);

        scalableRayTransform.transform.localScale = Vector3.Lerp(fromScale, targetScale, scaleValue);
    }
}
