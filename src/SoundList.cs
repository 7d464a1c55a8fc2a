using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registry of the sounds that can be played by id. A subclass registers them in InitSoundList,
/// which runs the first time a sound is looked up.
/// </summary>
public abstract class SoundList : MonoBehaviour
{
	// Unity's defaults for an AudioSource; registered sounds play in 2D, so they only matter if
	// that changes.
	private const float DEFAULT_MIN_DISTANCE = 1f;
	private const float DEFAULT_MAX_DISTANCE = 500f;

	private Dictionary<int, SoundProp> soundProps;

	public SoundProp GetSoundProp(int id)
	{
		if (soundProps == null)
		{
			soundProps = new Dictionary<int, SoundProp>();
			InitSoundList();
		}

		SoundProp prop;
		soundProps.TryGetValue(id, out prop);
		return prop;
	}

	protected virtual void InitSoundList()
	{
	}

	/// <summary>
	/// Registering an id again replaces the earlier sound.
	/// </summary>
	protected void AddSoundProp(int id, string name, int pitch, bool loop, SndType type, int volume = 100)
	{
		soundProps[id] = new SoundProp(id, name, pitch, loop, type, volume, 0f, DEFAULT_MIN_DISTANCE, DEFAULT_MAX_DISTANCE, false, AudioRolloffMode.Logarithmic);
	}
}
