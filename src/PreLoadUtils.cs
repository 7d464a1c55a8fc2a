/*
 * Warms up assets ahead of use and keeps rough running totals. Materials, textures and particle
 * effects add their texture widths to textureWidth. Sounds add their clip length in seconds to
 * soundLen. Effects are instantiated, walked through their child particle components, then
 * destroyed. Sounds are played through the sound manager and stopped at once. The static counters
 * are never reset here, so Log prints totals over every call so far.
 */
using UnityEngine;

public class PreLoadUtils {
	/// <summary>
	/// A sum of widths in pixels, not a memory size: two 512-wide textures add up to 1024.
	/// </summary>
	public static int textureWidth = 0;
	public static float soundLen = 0;
	
	public PreLoadUtils() {
	}
	
	public void Log() {
		Debug.Log(textureWidth);
		Debug.Log(soundLen);
	}
	
	public static void PreLoadMaterial(Material mat) {
		if (mat) {
			// HasProperty runs first, so mainTexture is read only on shaders that declare
			// _MainTex.
			if (mat.HasProperty("_MainTex") && mat.mainTexture) {
				textureWidth += mat.mainTexture.width;
			}
			if (mat.HasProperty(MonoBehaviorSingleton<MaterialConstants>.Instance.SPHERE_MAP) &&
				mat.GetTexture(MonoBehaviorSingleton<MaterialConstants>.Instance.SPHERE_MAP)) {
				textureWidth += mat.GetTexture(MonoBehaviorSingleton<MaterialConstants>.Instance.SPHERE_MAP).width;
			}
		}
	}

	public static void PreLoadTexture(Texture texture) {
		// Unlike the other methods there is no null check, so texture must be non-null.
		textureWidth += texture.width;
	}
	
	public static void PreLoadEffect(PoolableParticles particlesPrefab) {
		if (particlesPrefab) {
			PoolableParticles ps = (PoolableParticles)GameObject.Instantiate(particlesPrefab);
			ParticleSystemRenderer psr = ps.gameObject.GetComponent<ParticleSystemRenderer>();
			if (psr) {
				PreLoadMaterial(psr.sharedMaterial);
			}
			PoolableParticles[] psArr = ps.GetComponentsInChildren<PoolableParticles>();
			for (int i = 0; i < psArr.Length; i++) {
				// GetComponentsInChildren also returns the root component itself, so it is skipped
				// to keep the recursion from looping on the same effect.
				if (psArr[i] != ps) {
					PreLoadEffect(psArr[i]);
				}
			}
			GameObject.Destroy(ps.gameObject);
		}
	}
	
	public static void PreLoadSound<T>(T sndId) {
		// Playing the effect makes the clip available. PlayFx may return null, and a returned
		// channel is stopped right after its clip is counted.
		SoundChannel sc = MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<T>(sndId);
		if (sc != null) {
			if (sc.PlayingSoundProp != null) {
				PreLoadAudioClip(sc.PlayingSoundProp.GetAudioClip());
			}
			sc.Stop();
		}
	}
	
	public static void PreLoadSoundProp(SoundPropDynamic sound) {
		if (sound) {
			PreLoadAudioClip(sound.audioClip);
		}
	}
	
	public static void PreLoadAudioClip(AudioClip audio) {
		if (audio) {
			soundLen += audio.length;
		}
	}

}
