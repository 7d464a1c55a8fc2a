using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds: interface sounds and effects by id from the SoundList, effects from a
/// SoundProp or an inspector asset, and music. Music sounds follow MusicVolume, the others
/// FxVolume (0..1 each). Each sound plays on its own SoundChannel; the AudioSources
/// behind them are kept and reused.
/// </summary>
public class SoundManager : MonoBehaviorSingleton<SoundManager>
{
	// 3D range of the inspector-set sounds, the same as the battle's own effect sounds.
	private const float DYNAMIC_SOUND_MIN_DISTANCE = 5f;
	private const float DYNAMIC_SOUND_MAX_DISTANCE = 100f;

	private float fxVolume = 1f;
	private float musicVolume = 1f;

	private SoundList soundList;
	private readonly List<SoundChannel> channels = new List<SoundChannel>();
	private readonly List<AudioSource> freeSources = new List<AudioSource>();
	private int sourcesCount;
	private SoundChannel musicChannel;

	public float FxVolume
	{
		get { return fxVolume; }
		set
		{
			fxVolume = Mathf.Clamp01(value);
			RefreshVolumes();
		}
	}

	public float MusicVolume
	{
		get { return musicVolume; }
		set
		{
			musicVolume = Mathf.Clamp01(value);
			RefreshVolumes();
		}
	}

	public SoundChannel PlayGui<T>(T id)
	{
		return PlayGui(Convert.ToInt32(id));
	}

	/// <summary>
	/// Interface sounds keep playing while effects are paused. An id not in the list plays nothing
	/// and gives null.
	/// </summary>
	public SoundChannel PlayGui(int id)
	{
		return Play(GetSoundProp(id), SndType.SND_GUI, null);
	}

	public SoundChannel PlayFx<T>(T id)
	{
		return PlayFx(GetSoundProp(Convert.ToInt32(id)));
	}

	public SoundChannel PlayFx(SoundProp prop)
	{
		return Play(prop, SndType.SND_FX, null);
	}

	public SoundChannel PlayFx(SoundPropDynamic sound)
	{
		return PlayFx(sound, null);
	}

	/// <summary>
	/// Plays the asset's clip as a 3D effect; with a transform, the sound moves with it. A missing
	/// asset plays nothing and gives null.
	/// </summary>
	public SoundChannel PlayFx(SoundPropDynamic sound, Transform follow)
	{
		if (!sound)
		{
			return null;
		}

		SoundProp prop = new SoundProp(-1, sound.audioClip ? sound.audioClip.name : string.Empty, 1, false, SndType.SND_FX, 100, 0f, DYNAMIC_SOUND_MIN_DISTANCE, DYNAMIC_SOUND_MAX_DISTANCE, true, AudioRolloffMode.Logarithmic);
		prop.SetAudioClip(sound.audioClip);
		return Play(prop, SndType.SND_FX, follow);
	}

	/// <summary>
	/// Plays main after delay seconds; when main ends, loop starts on the same channel and
	/// onMainFinished is called. The music playing before is left to the caller (to fade out).
	/// </summary>
	public SoundChannel PlayMusic(int main, int loop = -1, float delay = 0, Action onMainFinished = null)
	{
		SoundProp mainProp = GetSoundProp(main);
		if (mainProp == null)
		{
			return null;
		}

		SoundChannel channel = new SoundChannel(this, GetFreeSource(), mainProp, SndType.SND_MUSIC, delay, null);
		channel.SetNext(GetSoundProp(loop), onMainFinished);
		channels.Add(channel);
		musicChannel = channel;
		return channel;
	}

	public void StopMusic()
	{
		foreach (SoundChannel channel in channels.ToArray())
		{
			if (channel.Kind == SndType.SND_MUSIC)
			{
				channel.Stop();
			}
		}
		musicChannel = null;
	}

	/// <summary>
	/// True while the music last started plays (its first sound or the one that follows).
	/// </summary>
	public bool IsPlayingMusic()
	{
		return musicChannel != null && musicChannel.IsPlaying;
	}

	public void PauseAllFx()
	{
		foreach (SoundChannel channel in channels)
		{
			if (channel.Kind == SndType.SND_FX)
			{
				channel.Pause();
			}
		}
	}

	public void ResumeAllFx()
	{
		foreach (SoundChannel channel in channels)
		{
			if (channel.Kind == SndType.SND_FX)
			{
				channel.Resume();
			}
		}
	}

	/// <summary>
	/// Sounds play in real time, whatever the game's time scale.
	/// </summary>
	public void Update()
	{
		float deltaTime = Time.unscaledDeltaTime;
		foreach (SoundChannel channel in channels.ToArray())
		{
			channel.Update(deltaTime);
		}
	}

	internal float GetVolume(SndType type)
	{
		return type == SndType.SND_MUSIC ? musicVolume : fxVolume;
	}

	/// <summary>
	/// Called by a channel that stopped: its AudioSource can play another sound.
	/// </summary>
	internal void ReleaseChannel(SoundChannel channel, AudioSource source)
	{
		channels.Remove(channel);
		if (source)
		{
			freeSources.Add(source);
		}
		if (musicChannel == channel)
		{
			musicChannel = null;
		}
	}

	private SoundChannel Play(SoundProp prop, SndType kind, Transform follow)
	{
		if (prop == null)
		{
			return null;
		}

		SoundChannel channel = new SoundChannel(this, GetFreeSource(), prop, kind, prop.Delay, follow);
		channels.Add(channel);
		return channel;
	}

	/// <summary>
	/// Ids below 0 (SND_NONE) stand for no sound.
	/// </summary>
	private SoundProp GetSoundProp(int id)
	{
		if (id < 0)
		{
			return null;
		}

		if (!soundList)
		{
			soundList = GetComponent<SoundList>();
			if (!soundList)
			{
				soundList = FindObjectOfType<SoundList>();
			}
		}

		SoundProp prop = soundList ? soundList.GetSoundProp(id) : null;
		if (prop == null)
		{
			Debug.LogWarning("Sound not registered: " + id);
		}
		return prop;
	}

	private AudioSource GetFreeSource()
	{
		while (freeSources.Count > 0)
		{
			AudioSource source = freeSources[freeSources.Count - 1];
			freeSources.RemoveAt(freeSources.Count - 1);
			if (source)
			{
				return source;
			}
		}

		sourcesCount++;
		GameObject go = new GameObject("SoundChannel" + sourcesCount);
		go.transform.SetParent(transform, false);
		return go.AddComponent<AudioSource>();
	}

	private void RefreshVolumes()
	{
		foreach (SoundChannel channel in channels)
		{
			channel.RefreshVolume();
		}
	}
}
