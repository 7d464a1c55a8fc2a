/*
 * A projectile look for a spear. On fade-out it wobbles the spear about a random axis with a
 * decaying oscillation, and in the second half of the fade it fades the mesh alpha and trail tint
 * together. OnInitialize restores full alpha, the base trail tint and an unrotated spear, so a
 * reused instance starts from its rest pose.
 */
using System;
using UnityEngine;

public class ProjectileSpearEffect : ProjectileViewEffect
{
    public Transform spearMeshContainer;
    public Transform projectileMeshTransform;
    public MissileTrail trail;
    public bool usesTintColor;

    private Material mat;
    private Material trailMat;
    private Color baseTintColor;

    private Vector3 wiggleVector = Vector3.zero;

    public void Awake()
    {
        if (projectileMeshTransform)
        {
            // Taking .material gives this mesh its own material instance, so alpha changes affect
            // only this spear.
            mat = projectileMeshTransform.GetComponent<Renderer>().material;            
        }
        if (trail && trail.GetComponent<Renderer>())
        {
            trailMat = trail.GetComponent<Renderer>().material;
            baseTintColor = trailMat.GetColor(MonoBehaviorSingleton<MaterialConstants>.Instance.TINT_COLOR);
        }
    }

    #region Configurable States
    protected override void OnInitialize()
    {
        if (trail)
        {
            trail.Initialize();
            trail.StartTrail();
            if (trailMat && this.usesTintColor)
            {
                trailMat.SetColor(MonoBehaviorSingleton<MaterialConstants>.Instance.TINT_COLOR, baseTintColor);
            }
        }
        if (projectileMeshTransform)
        {
            projectileMeshTransform.gameObject.SetActive(true);
            mat.SetFloat(MonoBehaviorSingleton<MaterialConstants>.Instance.ALPHA, 1.0f);
        }
        if (spearMeshContainer)
        {
            spearMeshContainer.localRotation = Quaternion.identity;
        }
    }

    protected override void OnFadeOutStarted() {
        // The random x and y components in 0..1 set the wobble axis; z stays 0, so the spear does
        // not roll.
        wiggleVector = new Vector3(UnityEngine.Random.value, UnityEngine.Random.value, 0);
    }

    protected override void OnUpdateFadeOut()
    {
        // Wiggle
        float t = timer.NormalizedTime;
        if (spearMeshContainer)
        {
            // sin(20t) gives about three swings over the fade, and the amplitude of 20 degrees per
            // axis unit shrinks to 0 by t = 1.
            spearMeshContainer.localRotation = Quaternion.Euler(wiggleVector * Mathf.Sin(t * 20.0f) * 20.0f * (1 - t));
        }

        // Fade out mesh in second half of timer
        float tFade = Mathf.Max(t - 0.5f, 0) * 2f;
        // tFade stays 0 for the first half and then runs from 0 to 1; at t = 0.75, tFade is 0.5
        // and alpha is 0.75.
        if (projectileMeshTransform)
        {
            mat.SetFloat(MonoBehaviorSingleton<MaterialConstants>.Instance.ALPHA, 1 - tFade * tFade);            
        }
        
        if (trailMat && usesTintColor)
        {
            trailMat.SetColor(MonoBehaviorSingleton<MaterialConstants>.Instance.TINT_COLOR, baseTintColor * (1 - tFade * tFade));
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
