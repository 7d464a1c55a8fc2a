// Stand-in for the Unity engine: AudioClip and AudioSource. Audio plays to no device: a source keeps its settings.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		AudioClip m_Clip;
		float m_Volume = 1f;
		float m_Pitch = 1f;
		bool m_Loop;
		AudioRolloffMode m_RolloffMode;
		float m_MinDistance = 1f;
		float m_MaxDistance = 500f;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public AudioRolloffMode rolloffMode { get { return m_RolloffMode; } set { m_RolloffMode = value; } }
		public float minDistance { get { return m_MinDistance; } set { m_MinDistance = value; } }
		public float maxDistance { get { return m_MaxDistance; } set { m_MaxDistance = value; } }

		public void Play() { }
		public void Stop() { }
		public void Pause() { }
		public void UnPause() { }
	}
}
