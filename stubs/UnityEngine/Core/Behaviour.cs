// Stand-in for Unity's Behaviour: a component that can be enabled and disabled (OnEnable/OnDisable follow).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		internal bool m_Awoken;
		internal bool m_OnEnableCalled;
		internal bool m_Started;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (m_GameObject == null || !m_GameObject.IsLive || !m_Awoken)
					return;
				if (value && !m_OnEnableCalled)
				{
					m_OnEnableCalled = true;
					PlayerLoop.Call(this, "OnEnable");
				}
				else if (!value && m_OnEnableCalled)
				{
					m_OnEnableCalled = false;
					PlayerLoop.Call(this, "OnDisable");
				}
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && m_OnEnableCalled; } }
	}
}
