/*
 * A projectile look that grows its mesh from zero to full size during fade-in and fades the
 * trail's tint during fade-out, then hides the mesh and stops the trail. Awake records the mesh's
 * authored scale and the trail material's starting tint, so each OnInitialize can restore them
 * when the effect is reused.
 */
using UnityEngine;

public class ProjectileScalingEffect : ProjectileViewEffect
{
    public Transform projectileMeshTransform;
    public MissileTrail trail;
    public bool usesTintColor;

    private Vector3 originalMeshScale;
    private Material trailMat;
    private Color baseTintColor;

    public void Awake()
    {
        if (projectileMeshTransform)
        {
            originalMeshScale = projectileMeshTransform.localScale;
        }
        if (trail && trail.GetComponent<Renderer>())
        {
            // Renderer.material gives this renderer its own material instance, so tint changes do
            // not touch other trails that share the material.
            trailMat = trail.GetComponent<Renderer>().material;
            baseTintColor = trailMat.GetColor(MonoBehaviorSingleton<MaterialConstants>.Instance.TINT_COLOR);
        }
    }

    #region Configurable States
    protected override void OnInitialize() {
        if (trail)
        {
            trail.Initialize();
            trail.StartTrail();
            if (trailMat && this.usesTintColor)
            {
                trailMat.SetColor(MonoBehaviorSingleton<MaterialConstants>.Instance.TINT_COLOR, baseTintColor);
            }
        }
        if (projectileMeshTransform) {
            projectileMeshTransform.gameObject.SetActive(true);
            // The mesh starts at zero scale; OnUpdateFadeIn then scales it by the fade-in
            // progress.
            projectileMeshTransform.localScale = Vector3.zero;
        }
    }    

    protected override void OnUpdateFadeIn()
    {
        float normalizedTime = timer.NormalizedTime;
        if (projectileMeshTransform)
        {
            projectileMeshTransform.localScale = originalMeshScale * normalizedTime;
        }        
    }

    protected override void OnUpdateFadeOut()
    {
        float normalizedTime = timer.NormalizedTime;        
        if (trailMat && usesTintColor)
        {
            // The cubic falloff keeps the tint strong early: halfway through, it is still 0.875 of
            // the base.
            trailMat.SetColor(MonoBehaviorSingleton<MaterialConstants>.Instance.TINT_COLOR, baseTintColor * (1 - normalizedTime * normalizedTime * normalizedTime));
        }
    }

    protected override void OnFadeOutStopped()
    {
        if (projectileMeshTransform)
        {
            projectileMeshTransform.gameObject.SetActive(false);
        }

        if (trail)
        {
            trail.StopTrail();
        }
    }
    #endregion
}
