// Stand-in for the Unity engine: animation (clips, curves, Animation, Animator); components hold what is set, nothing moves.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; set; }
		public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
	}

	public sealed class AnimationEvent
	{
		public float time { get; set; }
		public string stringParameter { get; set; } = "";
	}

	public class AnimationClipPair
	{
		public AnimationClip originalClip;
		public AnimationClip overrideClip;
	}

	[Serializable]
	public class AnimationCurve
	{
		List<Vector2> m_Keys = new List<Vector2>();

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			AnimationCurve curve = new AnimationCurve();
			curve.m_Keys.Add(new Vector2(timeStart, valueStart));
			curve.m_Keys.Add(new Vector2(timeEnd, valueEnd));
			return curve;
		}

		/// <summary>The value at time, straight between keys and held flat outside them; 0 with no keys.</summary>
		public float Evaluate(float time)
		{
			if (m_Keys.Count == 0)
				return 0f;
			if (time <= m_Keys[0].x)
				return m_Keys[0].y;
			for (int i = 1; i < m_Keys.Count; i++)
			{
				Vector2 a = m_Keys[i - 1], b = m_Keys[i];
				if (time <= b.x)
					return b.x > a.x ? a.y + (b.y - a.y) * (time - a.x) / (b.x - a.x) : b.y;
			}
			return m_Keys[m_Keys.Count - 1].y;
		}
	}

	[Serializable]
	public class Gradient
	{
		/// <summary>A gradient with no keys set is white throughout.</summary>
		public Color Evaluate(float time) { return Color.white; }
	}

	/// <summary>A played clip counts as playing for its length on the game clock.</summary>
	public class Animation : Behaviour
	{
		AnimationClip m_Clip;
		bool m_PlayAutomatically = true;
		[NonSerialized] bool m_Playing;
		[NonSerialized] float m_StartTime;

		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }
		public bool isPlaying { get { return m_Playing && m_Clip != null && Time.time - m_StartTime < m_Clip.length; } }

		public bool Play()
		{
			if (m_Clip == null)
				return false;
			m_Playing = true;
			m_StartTime = Time.time;
			return true;
		}

		public void Stop() { m_Playing = false; }
	}

	public class RuntimeAnimatorController : Object
	{
		internal AnimationClip[] m_Clips = new AnimationClip[0];

		public virtual AnimationClip[] animationClips { get { return m_Clips; } }
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		AnimationClipPair[] m_Pairs = new AnimationClipPair[0];

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		/// <summary>The base controller's clips, each replaced by its override where one is set.</summary>
		public override AnimationClip[] animationClips
		{
			get
			{
				if (runtimeAnimatorController == null)
					return new AnimationClip[0];
				AnimationClip[] clips = (AnimationClip[])runtimeAnimatorController.animationClips.Clone();
				for (int i = 0; i < clips.Length; i++)
					foreach (AnimationClipPair pair in m_Pairs)
						if (pair != null && pair.originalClip == clips[i] && pair.overrideClip != null)
							clips[i] = pair.overrideClip;
				return clips;
			}
		}

		public AnimationClipPair[] clips { get { return m_Pairs; } set { m_Pairs = value ?? new AnimationClipPair[0]; } }
	}

	public class Animator : Behaviour
	{
		RuntimeAnimatorController m_Controller;
		AnimatorCullingMode m_CullingMode;
		float m_Speed = 1f;

		public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
		public AnimatorCullingMode cullingMode { get { return m_CullingMode; } set { m_CullingMode = value; } }
		public float speed { get { return m_Speed; } set { m_Speed = value; } }

		/// <summary>No state machine runs headless, so a trigger changes nothing.</summary>
		public void SetTrigger(string name) { }
	}

	public static class AnimatorUtility
	{
		public static void DeoptimizeTransformHierarchy(GameObject go) { }
	}

	public class Avatar : Object
	{
	}
}
