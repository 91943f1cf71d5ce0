// Stands in for UnityEngine.Coroutine: a running coroutine; what it yields decides when it resumes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_pOwner;
		internal readonly string m_strName;
		internal bool m_bDone;
		readonly Stack<IEnumerator> m_stkRoutines = new Stack<IEnumerator>();
		object m_pWait;
		double m_dWaitUntil;
		int m_iStamp;

		internal Coroutine(MonoBehaviour pOwner, IEnumerator routine, string strName)
		{
			m_pOwner = pOwner;
			m_strName = strName;
			m_stkRoutines.Push(routine);
		}

		// Runs until the next yield that waits; a yielded IEnumerator runs nested.
		internal void Step()
		{
			while (!m_bDone)
			{
				IEnumerator e = m_stkRoutines.Peek();
				bool bMore;
				try
				{
					bMore = e.MoveNext();
				}
				catch (Exception ex)
				{
					EngineLoop.LogException(ex);
					Finish();
					return;
				}
				if (!bMore)
				{
					m_stkRoutines.Pop();
					if (m_stkRoutines.Count == 0)
						Finish();
					continue;
				}
				if (e.Current is IEnumerator)
				{
					m_stkRoutines.Push((IEnumerator)e.Current);
					continue;
				}
				m_pWait = e.Current;
				m_iStamp = EngineLoop.s_iFrame * 2 + (EngineLoop.s_bEndOfFrame ? 1 : 0);
				if (m_pWait is WaitForSeconds)
					m_dWaitUntil = Time.s_dTime + ((WaitForSeconds)m_pWait).m_fSeconds;
				return;
			}
		}

		void Finish()
		{
			m_bDone = true;
			m_pOwner.m_lstCoroutines.Remove(this);
		}

		internal bool Ready(bool bEndOfFrame)
		{
			if (m_pWait is WaitForEndOfFrame)
				return bEndOfFrame && m_iStamp < EngineLoop.s_iFrame * 2 + 1;
			if (bEndOfFrame || m_iStamp >= EngineLoop.s_iFrame * 2)
				return false;
			if (m_pWait is WaitForSeconds)
				return Time.s_dTime >= m_dWaitUntil - 1e-6;
			if (m_pWait is WWW)
				return ((WWW)m_pWait).isDone;
			if (m_pWait is AsyncOperation)
				return ((AsyncOperation)m_pWait).isDone;
			if (m_pWait is Coroutine)
				return ((Coroutine)m_pWait).m_bDone;
			return true;
		}
	}
}
