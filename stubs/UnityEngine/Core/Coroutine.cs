// Stand-in for Unity's coroutines: Coroutine, YieldInstruction, WaitForSeconds, and their scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
		// True while the coroutine that yielded this must keep waiting.
		internal virtual bool KeepWaiting(float yieldedAt, int yieldedFrame) { return Time.frameCount <= yieldedFrame; }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }

		internal override bool KeepWaiting(float yieldedAt, int yieldedFrame) { return Time.time < yieldedAt + m_Seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		static readonly List<Coroutine> s_Running = new List<Coroutine>();

		readonly MonoBehaviour m_Owner;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		object m_Wait;
		float m_WaitTime;
		int m_WaitFrame;
		bool m_Done;

		Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Stack.Push(routine);
		}

		internal override bool KeepWaiting(float yieldedAt, int yieldedFrame) { return !m_Done; }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine(owner, routine);
			s_Running.Add(c);
			c.Step();
			return c;
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			if ((object)owner == null)
				return;
			foreach (Coroutine c in s_Running.FindAll(c => ReferenceEquals(c.m_Owner, owner)))
				c.Finish();
		}

		internal static void StepAll()
		{
			foreach (Coroutine c in s_Running.ToArray())
				if (!c.m_Done)
					c.Step();
		}

		internal static void Reset()
		{
			s_Running.Clear();
		}

		void Finish()
		{
			m_Done = true;
			s_Running.Remove(this);
		}

		bool Waiting()
		{
			if (m_Wait == null)
				return false;
			YieldInstruction yi = m_Wait as YieldInstruction;
			if (yi != null)
				return yi.KeepWaiting(m_WaitTime, m_WaitFrame);
			return Time.frameCount <= m_WaitFrame;
		}

		// Runs the routine up to its next wait.
		void Step()
		{
			while (!m_Done)
			{
				if (Waiting())
					return;
				m_Wait = null;
				IEnumerator top = m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e, m_Owner);
					Finish();
					return;
				}
				if (!more)
				{
					m_Stack.Pop();
					if (m_Stack.Count == 0)
						Finish();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					m_Stack.Push((IEnumerator)y);
					continue;
				}
				m_Wait = y ?? new object();
				m_WaitTime = Time.time;
				m_WaitFrame = Time.frameCount;
				return;
			}
		}
	}
}
