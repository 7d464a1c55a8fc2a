using System;
using UnityEngine;

/// <summary>
/// One sound being played by the SoundManager, on an AudioSource lent to it until it stops. It
/// counts its own play time, so the end of a clip is known without an audio device, and it fades
/// its volume and changes its pitch. A music channel may hold a second sound that starts when the
/// first one ends. Once stopped, the channel does nothing more: calls on a channel kept after its
/// sound ended don't reach the next sound.
/// </summary>
public class SoundChannel
{
	private readonly SoundManager manager;
	private readonly SndType kind;

	private AudioSource source;
	private SoundProp playingSoundProp;
	private Transform follow;

	private bool paused;
	private float delay;
	private float time;
	private float length;
	private float pitch;

	private float fade = 1f;
	private float fadeFrom;
	private float fadeTo = 1f;
	private float fadeDuration;
	private float fadeTime;
	private bool fading;

	private SoundProp nextSoundProp;
	private Action onFinished;

	internal SoundChannel(SoundManager manager, AudioSource source, SoundProp prop, SndType kind, float delay, Transform follow)
	{
		this.manager = manager;
		this.source = source;
		this.kind = kind;
		this.delay = delay;
		this.follow = follow;

		StartSound(prop);
	}

	/// <summary>
	/// The sound playing (or waiting for its delay); null once the channel has stopped.
	/// </summary>
	public SoundProp PlayingSoundProp
	{
		get { return playingSoundProp; }
	}

	public float Pitch
	{
		get { return pitch; }
		set
		{
			pitch = value;
			if (source)
			{
				source.pitch = pitch;
			}
		}
	}

	internal bool IsPlaying
	{
		get { return playingSoundProp != null; }
	}

	internal SndType Kind
	{
		get { return kind; }
	}

	/// <summary>
	/// Raises the volume from silence to full over the given seconds (at once for 0).
	/// </summary>
	public void FadeIn(float duration)
	{
		if (!IsPlaying)
		{
			return;
		}

		fade = 0f;
		StartFade(1f, duration);
	}

	/// <summary>
	/// Lowers the volume to silence over the given seconds and then stops (at once for 0). A sound
	/// set to follow is dropped, and so is its callback: the first sound did not finish.
	/// </summary>
	public void FadeOut(float duration)
	{
		if (!IsPlaying)
		{
			return;
		}

		nextSoundProp = null;
		onFinished = null;
		StartFade(0f, duration);
	}

	public void Stop()
	{
		if (!IsPlaying)
		{
			return;
		}

		playingSoundProp = null;
		nextSoundProp = null;
		onFinished = null;
		follow = null;

		source.Stop();
		manager.ReleaseChannel(this, source);
		source = null;
	}

	/// <summary>
	/// When the sound now playing ends, next starts on this channel and onFinished is called.
	/// </summary>
	internal void SetNext(SoundProp next, Action onFinished)
	{
		nextSoundProp = next;
		this.onFinished = onFinished;
	}

	internal void Pause()
	{
		if (IsPlaying && !paused)
		{
			paused = true;
			source.Pause();
		}
	}

	internal void Resume()
	{
		if (IsPlaying && paused)
		{
			paused = false;
			if (delay <= 0f)
			{
				source.UnPause();
			}
		}
	}

	internal void RefreshVolume()
	{
		if (IsPlaying)
		{
			source.volume = playingSoundProp.Volume / 100f * manager.GetVolume(playingSoundProp.Type) * fade;
		}
	}

	internal void Update(float deltaTime)
	{
		if (!IsPlaying || paused)
		{
			return;
		}

		if (follow)
		{
			source.transform.position = follow.position;
		}

		if (delay > 0f)
		{
			delay -= deltaTime;
			if (delay > 0f)
			{
				return;
			}
			source.Play();
		}

		if (fading)
		{
			fadeTime += deltaTime;
			if (fadeTime >= fadeDuration)
			{
				fading = false;
				fade = fadeTo;
				if (fadeTo <= 0f)
				{
					Stop();
					return;
				}
			}
			else
			{
				fade = Mathf.Lerp(fadeFrom, fadeTo, fadeTime / fadeDuration);
			}
			RefreshVolume();
		}

		if (!playingSoundProp.Loop)
		{
			// A higher pitch plays the clip faster.
			time += deltaTime * Mathf.Abs(pitch);
			if (time >= length)
			{
				OnSoundEnded();
			}
		}
	}

	private void OnSoundEnded()
	{
		SoundProp next = nextSoundProp;
		Action callback = onFinished;
		nextSoundProp = null;
		onFinished = null;

		if (next != null)
		{
			StartSound(next);
		}
		else
		{
			Stop();
		}

		if (callback != null)
		{
			callback();
		}
	}

	private void StartSound(SoundProp prop)
	{
		playingSoundProp = prop;

		AudioClip clip = prop.GetAudioClip();
		length = clip ? clip.length : 0f;
		time = 0f;
		pitch = prop.Pitch;

		source.clip = clip;
		source.loop = prop.Loop;
		source.pitch = pitch;
		source.minDistance = prop.MinDistance;
		source.maxDistance = prop.MaxDistance;
		source.rolloffMode = prop.RolloffMode;
		RefreshVolume();

		if (delay <= 0f)
		{
			source.Play();
		}
	}

	private void StartFade(float target, float duration)
	{
		fadeFrom = fade;
		fadeTo = target;
		fadeDuration = duration;
		fadeTime = 0f;
		fading = true;

		if (duration <= 0f)
		{
			fading = false;
			fade = target;
			if (target <= 0f)
			{
				Stop();
				return;
			}
		}
		RefreshVolume();
	}
}
