using UnityEngine;

/// <summary>
/// How a hero's skill looks and sounds in battle, set per avatar in the inspector
/// (AvatarViewInfo.skillsData) and matched to the simulation's skill by skillId.
/// </summary>
[System.Serializable]
public class SkillData
{
	public enum SkillDataType
	{
		Melee,
		Ranged
	}

	public string skillId;
	public SkillDataType type;
	public SkillAnimationType animationType;

	public BindBone castEffectBindBone;
	public PoolableParticles castEffectPrefab;
	public PoolableParticles hitEffectPrefab;

	public AudioClip sound;
	public AudioClip hitSound;

	public float meleeAttackDistance;
	public ProjectileData projectile;

	public bool special;
	public bool useSpecialCamera;
	public float specialCameraFOV;
	public bool dontInterpolateMovement;
}
