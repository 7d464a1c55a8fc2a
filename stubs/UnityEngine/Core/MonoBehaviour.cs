// Stand-in for Unity's MonoBehaviour: the base of scripts; the frame loop calls their magic methods.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (m_GameObject == null || !m_GameObject.IsLive)
			{
				Debug.LogError("StartCoroutine on " + name + ": its game object is not active, so the coroutine does not run", this);
				return null;
			}
			return Coroutine.Start(this, routine);
		}
	}
}
