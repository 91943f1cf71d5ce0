// Stands in for UnityEngine.Behaviour: a component that can be switched on and off (OnEnable/OnDisable).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_bEnabled = true;

		public bool enabled
		{
			get { return m_bEnabled; }
			set
			{
				if (m_bEnabled == value)
					return;
				m_bEnabled = value;
				if ((object)m_pGameObject != null)
					EngineLoop.UpdateState(this);
			}
		}
	}
}
