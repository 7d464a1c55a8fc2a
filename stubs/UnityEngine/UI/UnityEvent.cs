// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent); an Instantiate copy starts with no listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		/// <summary>
		/// Only runtime listeners exist here; Unity's UnityEvent also calls persistent listeners
		/// set up in the Inspector.
		/// </summary>
		[NonSerialized] List<Delegate> m_Calls;

		internal List<Delegate> Calls { get { return m_Calls ?? (m_Calls = new List<Delegate>()); } }

		internal void Add(Delegate call) { Calls.Add(call); }
		internal void Remove(Delegate call) { Calls.Remove(call); }

		public void RemoveAllListeners() { Calls.Clear(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }

		public void Invoke()
		{
			foreach (UnityAction call in Calls.ToArray())
				call();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in Calls.ToArray())
				call(arg0);
		}
	}
}
