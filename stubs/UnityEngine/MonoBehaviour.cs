// Stands in for UnityEngine.MonoBehaviour: the base of the scripts; runs their coroutines.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> m_lstCoroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		// The method may take no argument or the one given, as Unity; StopCoroutine(methodName) stops it.
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = EngineLoop.FindMethod(GetType(), methodName, 1);
			object[] arrArgs = new object[] { value };
			if (m == null || value == null && EngineLoop.FindMethod(GetType(), methodName, 0) != null)
			{
				m = EngineLoop.FindMethod(GetType(), methodName, 0);
				arrArgs = new object[0];
			}
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Begin(EngineLoop.Invoke(this, m, arrArgs) as IEnumerator, methodName);
		}

		Coroutine Begin(IEnumerator routine, string strName)
		{
			if (routine == null)
				return null;
			if ((object)m_pGameObject == null || !m_pGameObject.m_bLive || !m_pGameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, strName);
			m_lstCoroutines.Add(c);
			EngineLoop.s_lstCoroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in m_lstCoroutines)
				if (c.m_strName == methodName)
					c.m_bDone = true;
			m_lstCoroutines.RemoveAll(c => c.m_bDone);
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in m_lstCoroutines)
				c.m_bDone = true;
			m_lstCoroutines.Clear();
		}
	}
}
