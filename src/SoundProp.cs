using UnityEngine;

/// <summary>
/// How one sound plays: its asset, pitch, loop flag, kind (music follows the music volume, the
/// rest the effects volume), volume (0..100), start delay and 3D range. The id and the spatial
/// flag are taken and not kept: sounds are found by id in the SoundList. The clip is given with
/// SetAudioClip or loaded from Resources/Sounds by name the first time it is asked for.
/// </summary>
public class SoundProp
{
	public const string SOUNDS_PATH = "Sounds/";

	private readonly string name;
	private readonly int pitch;
	private readonly bool loop;
	private readonly SndType type;
	private readonly int volume;
	private readonly float delay;
	private readonly float minDistance;
	private readonly float maxDistance;
	private readonly AudioRolloffMode rolloffMode;

	private AudioClip audioClip;
	private bool audioClipSet;

	public SoundProp(int id, string name, int pitch, bool loop, SndType type, int volume, float delay, float minDistance, float maxDistance, bool spatial, AudioRolloffMode rolloffMode)
	{
		this.name = name;
		this.pitch = pitch;
		this.loop = loop;
		this.type = type;
		this.volume = volume;
		this.delay = delay;
		this.minDistance = minDistance;
		this.maxDistance = maxDistance;
		this.rolloffMode = rolloffMode;
	}

	public int Pitch { get { return pitch; } }
	public bool Loop { get { return loop; } }
	public SndType Type { get { return type; } }
	public int Volume { get { return volume; } }
	public float Delay { get { return delay; } }
	public float MinDistance { get { return minDistance; } }
	public float MaxDistance { get { return maxDistance; } }
	public AudioRolloffMode RolloffMode { get { return rolloffMode; } }

	public void SetAudioClip(AudioClip audioClip)
	{
		this.audioClip = audioClip;
		audioClipSet = true;
	}

	/// <summary>
	/// A missing asset gives null, once: the sound then plays silently and ends at once.
	/// </summary>
	public AudioClip GetAudioClip()
	{
		if (!audioClipSet)
		{
			audioClipSet = true;
			if (!string.IsNullOrEmpty(name))
			{
				audioClip = Resources.Load<AudioClip>(SOUNDS_PATH + name);
			}
		}
		return audioClip;
	}
}
