/*
 * Holds one character's view settings (renderer, textures, portrait framing, skills, sounds, boss
 * scales) and copies the non-renderer part onto another instance. CopyNonRendererInfoTo makes sure
 * the target has the two named portrait camera children, creating them with default poses when
 * absent. It then takes their local pose from this instance's own transforms and clones the hip
 * effects under the target. OnDrawGizmos draws the portrait camera box and the character radius.
 * Preload warms the death sound and each skill's sounds, effects and projectile.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvatarViewInfo : MonoBehaviour
{
	/// <summary>
	/// These names are what transform.Find looks for on the target, so a child under any other name
	/// is not reused and a new one is created.
	/// </summary>
	public const string PORTRAIT_CAMERA_TRANSFORM_NAME = "PortraitCameraTransform";
	public const string BIG_PORTRAIT_CAMERA_TRANSFORM_NAME = "BigPortraitCameraTransform";

	public Renderer characterRenderer;
	public Texture2D characterTexture;
	public float characterRadius = 0.1f;
	public Texture portrait;
	public CharacterShaderType shaderType;
	public AvatarAnimationData animationData;
	public SkillData[] skillsData;
	public bool generateTexture = true;
	public float bossScale = 2.5f;
	public float miniBossScale = 1.5f;

	[Range(1,100)]
	public float attitudeMinTime = 5f;
	[Range(5,100)]
	public float attitudeMaxTime = 15f;

	public AudioClip deathSound;

	public Transform bigPortraitCameraTransform;
	public PortraitBackground portraitBackground;
	public Transform portraitCameraTransform;

	public Transform hipEffects;

	[HideInInspector]
	public List<Gradient> gradientData = new List<Gradient>();

	/// <summary>
	/// Arrays and lists are reference types, so skillsData and gradientData end up as the same
	/// objects on both components, and edits through one show on the other.
	/// </summary>
	public void CopyNonRendererInfoTo(AvatarViewInfo target)
	{
		target.characterRadius = this.characterRadius;
		target.skillsData = this.skillsData;
		target.gradientData = this.gradientData;
		target.animationData = this.animationData;
		target.portrait = this.portrait;
		target.portraitBackground = this.portraitBackground;
		target.attitudeMinTime = this.attitudeMinTime;
		target.attitudeMaxTime = this.attitudeMaxTime;
		target.shaderType = this.shaderType;
		target.deathSound = this.deathSound;
		target.bossScale = this.bossScale;
		target.miniBossScale = this.miniBossScale;

		// Find matches direct children by name only.
		Transform existingPortraitRoot = target.transform.Find(PORTRAIT_CAMERA_TRANSFORM_NAME);
		if (!existingPortraitRoot)
		{
			existingPortraitRoot = new GameObject(PORTRAIT_CAMERA_TRANSFORM_NAME).transform;
			existingPortraitRoot.parent = target.transform;
			existingPortraitRoot.localPosition = new Vector3(0f, 1.5f, 2f);;
			existingPortraitRoot.localRotation = Quaternion.Euler(Vector3.up * 180f);

			target.portraitCameraTransform = existingPortraitRoot;
		}

		// Local values are copied, so the source child's pose relative to its character becomes
		// the target child's pose relative to the target.
		if (this.portraitCameraTransform)
		{
			existingPortraitRoot.localPosition = portraitCameraTransform.localPosition;
			existingPortraitRoot.localRotation = portraitCameraTransform.localRotation;
			existingPortraitRoot.localScale = portraitCameraTransform.localScale;
		}

		Transform existingBigPortraitRoot = target.transform.Find(BIG_PORTRAIT_CAMERA_TRANSFORM_NAME);
		if (!existingBigPortraitRoot)
		{
			existingBigPortraitRoot = new GameObject(BIG_PORTRAIT_CAMERA_TRANSFORM_NAME).transform;
			existingBigPortraitRoot.parent = target.transform;
			existingBigPortraitRoot.localPosition = new Vector3(0f, 1.65f, -10f);
			existingBigPortraitRoot.localRotation = Quaternion.Euler(Vector3.up * 180f);

			target.bigPortraitCameraTransform = existingBigPortraitRoot;
		}

		if (this.bigPortraitCameraTransform)
		{
			existingBigPortraitRoot.localPosition = bigPortraitCameraTransform.localPosition;
			existingBigPortraitRoot.localRotation = bigPortraitCameraTransform.localRotation;
			existingBigPortraitRoot.localScale = bigPortraitCameraTransform.localScale;
		}

		if (this.hipEffects)
		{
			// Each call instantiates a new clone, parents it to the target and copies the source's
			// local pose onto it.
			var effects = (GameObject)Instantiate(this.hipEffects.gameObject);
			effects.transform.parent = target.transform;
			effects.transform.localPosition = hipEffects.localPosition;
			effects.transform.localRotation = hipEffects.localRotation;
			effects.transform.localScale = hipEffects.localScale;
			target.hipEffects = effects.transform;
		}

	}

	public void OnDrawGizmos()
	{
		if (portraitCameraTransform)
		{
			Gizmos.color = Color.yellow;
			Gizmos.matrix = portraitCameraTransform.localToWorldMatrix;
			Gizmos.DrawWireCube(Vector3.zero, Vector3.one * 0.5f);
		}

		Gizmos.color = Color.red;
		// The identity matrix is restored so the radius sphere is drawn in world space after the
		// cube was drawn in the camera's space.
		Gizmos.matrix = Matrix4x4.identity;
		Gizmos.DrawWireSphere(transform.position, characterRadius);

		if (skillsData != null)
		{
			for (int i = 0; i < skillsData.Length; i++)
			{
			}
		}
	}

	public void Preload()
	{
		PreLoadUtils.PreLoadAudioClip(deathSound);
		for (int i = 0; i < skillsData.Length; i++)
		{
			PreLoadUtils.PreLoadAudioClip(skillsData[i].sound);
			PreLoadUtils.PreLoadAudioClip(skillsData[i].hitSound);
			PreLoadUtils.PreLoadEffect(skillsData[i].hitEffectPrefab);
			PreLoadUtils.PreLoadEffect(skillsData[i].castEffectPrefab);

			// A projectile is preloaded by instantiating a temporary copy, letting it preload its
			// own assets, then destroying the copy.
			if (skillsData[i].projectile.info)
			{
				var instance = (ProjectileViewInfo)Instantiate(skillsData[i].projectile.info);
				instance.Preload();
				Destroy(instance.gameObject);
			}
		}
	}
}
