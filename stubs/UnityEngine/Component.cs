// Stands in for UnityEngine.Component: a part of a GameObject; lookups go to its object.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_pGameObject;
		internal bool m_bAwoken;
		internal bool m_bOnEnabled;
		internal bool m_bStarted;

		public GameObject gameObject { get { return m_pGameObject; } }

		public Transform transform { get { return (object)m_pGameObject != null ? m_pGameObject.m_pTransform : null; } }

		public Component GetComponent(Type type) { return m_pGameObject.GetComponent(type); }

		public T GetComponent<T>() { return m_pGameObject.GetComponent<T>(); }

		public Component GetComponent(string type) { return m_pGameObject.GetComponent(type); }

		public Component GetComponentInChildren(Type t) { return m_pGameObject.GetComponentInChildren(t); }

		public Component[] GetComponentsInChildren(Type t) { return m_pGameObject.GetComponentsInChildren(t, false); }

		public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return m_pGameObject.GetComponentsInChildren(t, includeInactive); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_pGameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_pGameObject.SendMessage(methodName, value, options); }

		public void SendMessage(string methodName, SendMessageOptions options) { m_pGameObject.SendMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_pGameObject.BroadcastMessage(methodName, parameter, options); }
	}
}
