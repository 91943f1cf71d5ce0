// Stands in for UnityEngine.GameObject: a named node of the scene tree holding components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_lstComponents = new List<Component>();
		internal Transform m_pTransform;
		internal bool m_bActiveSelf = true;
		internal bool m_bLive;
		internal bool m_bDontDestroy;

		public GameObject() : this("New Game Object") { }

		// Made by a script it joins the live scene at once; made by the layout reader it stays an asset.
		public GameObject(string name)
		{
			m_strName = name ?? "";
			m_pTransform = new Transform();
			Attach(m_pTransform);
			if (EngineLoop.s_iBuildingAsset == 0)
				EngineLoop.MakeLive(this);
		}

		internal void Attach(Component c)
		{
			c.m_pGameObject = this;
			m_lstComponents.Add(c);
		}

		public GameObject gameObject { get { return this; } }

		public Transform transform { get { return m_pTransform; } }

		/// <summary>
		/// Any int is kept here; Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf { get { return m_bActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_pTransform; (object)t != null; t = t.m_pParent)
					if (!t.m_pGameObject.m_bActiveSelf)
						return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_bActiveSelf == value)
				return;
			m_bActiveSelf = value;
			EngineLoop.Refresh(this);
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform))
				return m_pTransform;
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type tReq in new Type[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (tReq != null && GetComponent(tReq) == null)
						AddComponent(tReq);
			Component c = (Component)EngineLoop.Create(componentType);
			Attach(c);
			EngineLoop.UpdateState(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public static GameObject Find(string name)
		{
			string[] arrPath = name.Split('/');
			foreach (GameObject go in EngineLoop.s_lstLive)
				if (!go.m_bDestroyed && go.activeInHierarchy && go.m_pTransform.MatchPath(arrPath))
					return go;
			return null;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_lstComponents)
				if (!c.m_bDestroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		/// <summary>
		/// T is not checked in this stub; Unity throws ArgumentException unless T is a Component or
		/// an interface.
		/// </summary>
		public T GetComponent<T>()
		{
			foreach (Component c in m_lstComponents)
				if (!c.m_bDestroyed && c is T)
					return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_lstComponents)
				if (!c.m_bDestroyed && c.GetType().Name == type)
					return c;
			return null;
		}

		public Component GetComponentInChildren(Type type)
		{
			Component[] arr = GetComponentsInChildren(type, false);
			return arr.Length > 0 ? arr[0] : null;
		}

		public T GetComponentInChildren<T>()
		{
			T[] arr = GetComponentsInChildren<T>(false);
			return arr.Length > 0 ? arr[0] : default(T);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> lst = new List<Component>();
			Collect(type, includeInactive, lst);
			Array arr = Array.CreateInstance(typeof(Component).IsAssignableFrom(type) ? type : typeof(Component), lst.Count);
			for (int i = 0; i < lst.Count; ++i)
				arr.SetValue(lst[i], i);
			return (Component[])arr;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> lst = new List<Component>();
			Collect(typeof(T), includeInactive, lst);
			T[] arr = new T[lst.Count];
			for (int i = 0; i < lst.Count; ++i)
				arr[i] = (T)(object)lst[i];
			return arr;
		}

		void Collect(Type type, bool bInactive, List<Component> lst)
		{
			if (!bInactive && !activeInHierarchy)
				return;
			foreach (Component c in m_lstComponents)
				if (!c.m_bDestroyed && type.IsInstanceOfType(c))
					lst.Add(c);
			foreach (Transform t in m_pTransform.m_lstChildren)
				t.m_pGameObject.Collect(type, bInactive, lst);
		}

		// Calls the named method on every script of this object that has it (private too), as Unity.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		bool Broadcast(string strMethod, object pValue)
		{
			bool bDone = Deliver(strMethod, pValue);
			foreach (Transform t in m_pTransform.m_lstChildren.ToArray())
				bDone |= t.m_pGameObject.Broadcast(strMethod, pValue);
			return bDone;
		}

		internal bool Deliver(string strMethod, object pValue)
		{
			if (m_bDestroyed || !activeInHierarchy)
				return false;
			bool bDone = false;
			foreach (Component c in m_lstComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_bDestroyed)
					continue;
				System.Reflection.MethodInfo m1 = EngineLoop.FindMethod(mb.GetType(), strMethod, 1);
				System.Reflection.MethodInfo m0 = EngineLoop.FindMethod(mb.GetType(), strMethod, 0);
				// As Unity: the value goes to a one-argument overload only where it fits, else to the one without.
				if (m1 != null && pValue != null && !m1.GetParameters()[0].ParameterType.IsInstanceOfType(pValue) && m0 != null)
					m1 = null;
				if (m1 != null && (pValue != null || m0 == null))
				{
					Type tArg = m1.GetParameters()[0].ParameterType;
					object pArg = pValue == null && tArg.IsValueType ? Activator.CreateInstance(tArg) : pValue;
					EngineLoop.Invoke(mb, m1, new object[] { pArg });
				}
				else if (m0 != null)
					EngineLoop.Invoke(mb, m0, new object[0]);
				else
					continue;
				bDone = true;
			}
			return bDone;
		}
	}
}
