/*
 * Specialises the character viewer for prefabs with AvatarViewInfo, loaded from the Characters
 * resources folder. It shows each prefab's portrait and offers its listed animation clips. On each
 * spawn it recolours the texture through a gradient map and adds a blob shadow and animation event
 * receiver. The camera is aimed at the hips bone when one is present.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlunderousCharacterViewer : CharacterViewer<AvatarViewInfo>
{
	protected override void LoadAllAssets()
	{
		LoadAllAssetsAtPath("Characters");
	}

	protected override void OnAssetGUI(AvatarViewInfo asset)
	{
		if(asset.portrait)
		{
			GUILayout.Label(asset.portrait);
		}
	}

	protected override void OnInstantiateAsset(AvatarViewInfo assetInstance, Animator assetAnimator)
	{
		// Give us some event receivers
		if (assetAnimator)
			assetAnimator.gameObject.AddComponent<HeroViewAnimationEventsReceiver>();

		if(assetInstance.characterTexture)
		{
			// A texture is generated only when the asset defines a character texture.
			GradientMapTextureGenerator gmtg = new GradientMapTextureGenerator(assetInstance, true);
			assetInstance.characterRenderer.material.mainTexture = gmtg.GenerateTexture();
		}

		// Create blob shadow and make sure it is on the right layer and uses the right camera
		Transform root = assetInstance.transform.Find("Model/Character1_Hips");
		BlobShadow shadow = MonoBehaviorSingleton<EffectsFactory>.Instance.GetBlobShadow();
		// The shadow follows the hips bone when found, otherwise the instance root, and uses the
		// viewer's layer.
		shadow.Initialize(root ? root : assetInstance.transform, background.transform, gameObject.layer);
		
		// Make sure nothing is optimized away, particularly weapons that the AvatarData controlls
		if (assetAnimator)
			AnimatorUtility.DeoptimizeTransformHierarchy(assetAnimator.gameObject);
	}

	protected override List<AnimationClip> GetAnimationClipsFromSelectedAsset(AvatarViewInfo asset)
	{
		AvatarAnimationData animData = asset.animationData;
		// The HashSet merges fields that share a clip and all null fields into one entry, which
		// the base class then removes; the resulting list order is unspecified.
		return new List<AnimationClip>(new HashSet<AnimationClip> 
		{
			animData.idle,
			animData.idleAttitude,
			animData.idleBattle,
			animData.hit,
			animData.death,
			animData.victory,
			animData.skillBasic,
			animData.skill1,
			animData.skill2,
			animData.skill3,
		});
	}

	protected override Transform GetTargetTransformFromSelectedAsset(AvatarViewInfo asset)
	{
		Transform target = asset.transform.Find("Model/Character1_Reference/Character1_Hips");
		// Falls back to the instance root when the hips bone path is not found.
		return target ? target : asset.transform;
	}
}
